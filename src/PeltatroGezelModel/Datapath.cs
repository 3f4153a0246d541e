/*
 * Models one datapath block: the signals, registers, lookup tables, signal flow graphs, ports and
 * tracers it owns, plus its children, which are named by reference together with positional port
 * bindings. Children are resolved against the model only during Verify, which checks the local
 * name, tracers, lookup tables, signal flow graphs, child bindings, out ports, then signals and
 * registers, adding problems to the shared error lists instead of stopping. While binding
 * children, Verify creates a Net per binding and uses GetIdentifier to resolve the local side of
 * each one. Clone copies a datapath's internal state under a new name, and Expand uses it to
 * register one copy per child datapath reference in the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// Child datapaths are held only by name until verification; the `children` dictionary is
    /// filled by verifyChildAsDatapath, so anything walking it earlier finds it empty.
    /// </summary>
    public class Datapath : Block, IVerifiable
    {
        /// <summary>
        /// True if this datapath has been added to a system.
        /// </summary>
        private bool inSystem = false;

        /// <summary>
        /// A <c>Net</c> connects a port of a child data-path
        /// to an entity of this data-path.
        /// </summary>
        public class Net : AbstractEntity<Datapath>
        {
            /// <summary>
            /// As set by the binding code below, OutPort is the driving side and InPort the
            /// receiving side. For a child in port, the child's port goes in InPort and the local
            /// entity in OutPort; for a child out port the roles swap.
            /// </summary>
            private CommonEntity outport, inport;

            /// <summary>
            /// The net's name is the binding text from the use statement, not the name of either
            /// port.
            /// </summary>
            public Net(Datapath parent, string name)
                : base(parent, name)
            {
            }

            public CommonEntity OutPort
            {
                get { return outport; }
                set { outport = value; }
            }

            public CommonEntity InPort
            {
                get { return inport; }
                set { inport = value; }
            }
        }

        #region Datapath Properties
        /// <summary>
        /// Each property returns the internal collection itself, so changes made through it change
        /// this datapath directly.
        /// </summary>
        public Dictionary<string, Signal> Signals
        {
            get { return signals; }
        }

        public List<SignalTrace> Tracers
        {
            get { return tracers; }
        }

        public Dictionary<string, IPBlock> ChildIpBlocks
        {
            get { return childIpBlocks; }
        }

        public List<Net> Nets
        {
            get { return nets; }
        }

        /// <summary>
        /// Keys are child datapath or IP block names, and values are the binding names in order.
        /// Entry i is meant for the child's port at declaration position i; for example, ["a", "s"]
        /// binds "s" to the child's second declared port.
        /// </summary>
        public Dictionary<string, string[]> ChildDatapathRefs
        {
            get { return childDatapathRefs; }
        }

        public Dictionary<string, Register> Registers
        {
            get { return registers; }
        }

        public Dictionary<string, SignalFlowGraph> SignalFlowGraphs
        {
            get { return signalFlowGraphs; }
        }

        public Dictionary<string, LookupTable> LookupTables
        {
            get { return luts; }
        }

        public bool InSystem
        {
            get { return inSystem; }
            // The setter pushes the value down recursively through `children` and childIpBlocks.
            // Child datapaths are only reached once verification has filled `children`.
            internal set
            {
                // Update the value ourselves...
                inSystem = value;

                // Now, make sure our child-data paths are updated
                foreach (Datapath child in children.Values)
                {
                    // Update it to the new value
                    child.InSystem = value;
                }
                // IP block objects are the same instances held by the model and by clones, so this
                // also changes them for every datapath that uses them.
                foreach (IPBlock child in childIpBlocks.Values)
                    child.InSystem = value;
            }
        }

        /// <summary>
        /// Clone does not set this on the copy, so it stays null unless a caller assigns it.
        /// </summary>
        public string ClonedFromDatapath
        {
            get { return clonedFromDatapath; }
            set { clonedFromDatapath = value; }
        }
        #endregion

        #region Datapath data fields
        protected internal Controller controller;
        private readonly Dictionary<string, Signal> signals;
        private readonly List<SignalTrace> tracers;
        /// <summary>
        /// Filled during verification from Model.Datapaths and keyed by child name; a second
        /// verification overwrites the entries.
        /// </summary>
        private readonly Dictionary<string, Datapath> children;
        /// <summary>
        /// Unlike the readonly collections, this field and childDatapathRefs are replaced by Clone
        /// with copies.
        /// </summary>
        private Dictionary<string, IPBlock> childIpBlocks;
        private readonly List<Net> nets;
        private Dictionary<string, string[]> childDatapathRefs;
        private Dictionary<string, Register> registers;
        protected readonly Dictionary<string, SignalFlowGraph> signalFlowGraphs;
        protected readonly Dictionary<string, LookupTable> luts;
        private string clonedFromDatapath = null;
        #endregion

        /// <summary>
        /// Each public constructor casts its parent to IEntity&lt;CommonEntity&gt; to reach a
        /// private constructor, so only a Model or a Datapath can be a parent.
        /// </summary>
        public Datapath(Model parent, string name) : this((IEntity<CommonEntity>)parent, name)
        {
            
        }
        /// <summary>
        /// Constructor for 'datapath' keyword reading position in the source file.
        /// </summary>
        public Datapath(Model parent, string name, Position startPosition, Position endPosition)
            : this((IEntity<CommonEntity>)parent, name, startPosition, endPosition)
        {
        }

        public Datapath(Datapath parent, string name) :this((IEntity<CommonEntity>)parent, name)
        {
        }

        public Datapath(Datapath parent, string name, Position startPosition, Position endPosition)
            : this((IEntity<CommonEntity>)parent, name, startPosition, endPosition)
        {
        }

        /// <summary>
        /// The two private constructors differ only in passing source positions, and both must
        /// create the same collections; every method here assumes none of them is null.
        /// </summary>
        private Datapath(IEntity<CommonEntity> parent, string name)
            : base(parent, name)
        {
            signals = new Dictionary<string, Signal>();
            registers = new Dictionary<string, Register>();
            luts = new Dictionary<string, LookupTable>();
            signalFlowGraphs = new Dictionary<string, SignalFlowGraph>();
            children = new Dictionary<string, Datapath>();
            childDatapathRefs = new Dictionary<string, string[]>();
            nets = new List<Net>();
            tracers = new List<SignalTrace>();
            childIpBlocks = new Dictionary<string, IPBlock>();
        }

        /// <summary>
        /// Constructor for 'datapath' keyword reading position in the source file.
        /// </summary>
        private Datapath(IEntity<CommonEntity> parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            signals = new Dictionary<string, Signal>();
            registers = new Dictionary<string, Register>();
            luts = new Dictionary<string, LookupTable>();
            signalFlowGraphs = new Dictionary<string, SignalFlowGraph>();
            children = new Dictionary<string, Datapath>();
            childDatapathRefs = new Dictionary<string, string[]>();
            nets = new List<Net>();
            tracers = new List<SignalTrace>();
            childIpBlocks = new Dictionary<string, IPBlock>();
        }

        /// <summary>
        /// Lookup order decides which entity wins when names collide: in ports, out ports,
        /// registers, signals, lookup tables, model constants, then the signals and registers
        /// owned by signal flow graphs. Returns null when nothing matches.
        /// </summary>
        public CommonEntity GetIdentifier(string identifier)
        {
            Debug.Assert(Model != null);
            // Earlier sources shadow later ones; for example, a register and a signal both named
            // "x" resolve to the register.
            if (inPorts.ContainsKey(identifier))
                return inPorts[identifier];
            if (outPorts.ContainsKey(identifier))
                return outPorts[identifier];
            if (registers.ContainsKey(identifier))
                return registers[identifier];
            if (signals.ContainsKey(identifier))
                return signals[identifier];
            if (luts.ContainsKey(identifier))
                return luts[identifier];
            // Model constants are visible from every datapath, but only when no local port,
            // register, signal or lookup table has the same name.
            if (Model.Constants.ContainsKey(identifier))
            {
                return Model.Constants[identifier];
            }
            // Entities owned by signal flow graphs are matched by LocalName and searched last; if
            // several graphs define the same name, the first one in dictionary enumeration order
            // wins.
            foreach (var sfg in SignalFlowGraphs.Values)
            {
                if (sfg.Signal != null && sfg.Signal.LocalName == identifier)
                    return sfg.Signal;
                if (sfg.Register != null && sfg.Register.LocalName == identifier)
                    return sfg.Register;
            }
            return null;
        }

        /// <summary>
        /// Uses the same order as GetIdentifier for the first five sources but leaves out model
        /// constants and signal-flow-graph entities, so a name that GetIdentifier resolves only
        /// there makes this method throw.
        /// </summary>
        public int GetIdentifierId(string identifier)
        {
            if (inPorts.ContainsKey(identifier))
                return inPorts[identifier].Id;
            if (outPorts.ContainsKey(identifier))
                return outPorts[identifier].Id;
            if (registers.ContainsKey(identifier))
                return registers[identifier].Id;
            if (signals.ContainsKey(identifier))
                return signals[identifier].Id;
            if (luts.ContainsKey(identifier))
                return luts[identifier].Id;
            throw new ApplicationException("internal error, identifier is not in datapath");
        }


        #region Verification
        /// <summary>
        /// The arguments are not read. Tracers are checked first and record their file names in the
        /// model's shared map.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, StartPosition);
            Debug.Assert(Model != null);
            verifyTracers(errors, ref warnings);
            verifyLookUpTables(ref errors, ref warnings);
            verifySignalFlowGraphs(ref errors, ref warnings);
            verifyChildDatapaths(errors, ref warnings);
            verifyOutports(ref errors, ref warnings);
            verifySignalsAndRegisters(ref errors, ref warnings);
        }

        private void verifyOutports(ref List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (OutPort outPort in OutPorts.Values)
            {
                outPort.Verify(ref errors, ref warnings);
            }
        }

        private void verifyLookUpTables(ref List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (LookupTable lookupTable in LookupTables.Values)
            {
                lookupTable.Verify(ref errors, ref warnings);
            }
        }

        private void verifySignalsAndRegisters(ref List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (Signal s in signals.Values)
                s.Verify(ref errors, ref warnings);
            foreach (Register r in registers.Values)
                r.Verify(ref errors, ref warnings);
        }


        private void verifySignalFlowGraphs(ref List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (var sfg in signalFlowGraphs.Values)
            {
                sfg.Verify(ref errors, ref warnings, null);
            }
        }

        /// <summary>
        /// FileToTracerMap belongs to the model, so the first tracer verified for a file name, in
        /// this or any other datapath, keeps it. A later tracer using the same file gets an error
        /// that cites both positions and is not added to the map.
        /// </summary>
        private void verifyTracers(List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (SignalTrace tracer in tracers)
            {
                tracer.Expression.Verify(ref errors, ref warnings, this, null);
                if (Model.FileToTracerMap.ContainsKey(tracer.Filename))
                {
                    ErrorMessage message = new ErrorMessage();
                    message.AddString("Output file used in signal trace at ");
                    message.AddPosition(tracer.StartPosition);
                    message.AddString(" also used in signal trace at ");
                    message.AddPosition(Model.FileToTracerMap[tracer.Filename].StartPosition);
                    errors.Add(new VerificationError(VerificationErrorType.MultipleUsesOfTracerFile, message));
                    continue;
                }
                Model.FileToTracerMap.Add(tracer.Filename, tracer);
            }
        }

        /// <summary>
        /// Binds the child under its name in `children` and then walks its bindings in order. A Net
        /// is appended for every binding even when the binding fails, and Nets is never cleared, so
        /// each call adds allBindings.Length nets.
        /// </summary>
        private void verifyChildAsDatapath(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, string childDatapathRef)
        {
            // Bind the child datapath
            var childDp = children[childDatapathRef] = Model.Datapaths[childDatapathRef];
            // Lookup the instantiation statement of the model
            var allBindings = childDatapathRefs[childDatapathRef];
            for (var i = 0; i < allBindings.Length; i++)
            {
                var positional = allBindings[i];
                // Create a net
                var net = new Net(this, positional);
                // Add net to datapath
                Nets.Add(net);
                // Ports are matched by declaration position. For a child with two in ports and one
                // out port, binding index 3 is past the port count and gets the out-of-bounds
                // error, while a null port inside the count gets the unspecified error.
                var port = childDp.GetPortAtPosition(i);
                if (port == null)
                {
                    // Port not found
                    var portCount = childDp.InPorts.Count + childDp.OutPorts.Count;
                    if (i >= portCount)
                    {
                        var message = new ErrorMessage();
                        message.AddString("Port index out-of-bounds. Trying to connect net '" + allBindings[i]);
                        message.AddString("' to non-existing port at declaration position " + i);
                        message.AddString(" of child datapath '");
                        message.AddEntity(childDp);
                        message.AddString("' at ");
                        message.AddPosition(childDp.startPosition);
                        message.AddString(".");
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort, message));
                    } else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.UnspecifiedError,
                            bindingMessage("No port at declaration position " + i + " for net '" + allBindings[i] + "'", childDp)));
                    }
                    continue;
                }
                if (port is InPort)
                {
                    net.InPort = port;
                    // The local side must be a port, signal or register. Constants, lookup tables
                    // and unknown names are rejected; an unknown name gives null, which fails all
                    // three type tests.
                    var resultEntity = GetIdentifier(allBindings[i]);
                    if (resultEntity is Port || resultEntity is Signal || resultEntity is Register)
                    {
                        net.OutPort = resultEntity;
                    }
                    else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort,
                            bindingMessage("Unacceptable input '" + allBindings[i] + "' for positional binding (expected register, signal or port)", childDp)));
                    }
                }
                else if (port is OutPort)
                {
                    net.OutPort = port;
                    var resultEntity = GetIdentifier(allBindings[i]);
                    if (resultEntity is Port || resultEntity is Signal || resultEntity is Register)
                    {
                        net.InPort = resultEntity;
                    }
                    else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort,
                            bindingMessage("Unacceptable input '" + allBindings[i] + "' for positional binding (expected register, signal or port)", childDp)));
                    }
                }
            }

        }

        /// <summary>
        /// Follows the same binding steps as verifyChildAsDatapath, but resolves the child from
        /// Model.IPBlocks and stores it in childIpBlocks.
        /// </summary>
        private void verifyChildAsIpBlock(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, string childIpBlockRef)
        {
            // Bind the child ip block
            var childIpBlock = childIpBlocks[childIpBlockRef] = Model.IPBlocks[childIpBlockRef];
            // Lookup the instantiation statement of the model
            var allBindings = childDatapathRefs[childIpBlockRef];
            for (var i = 0; i < allBindings.Length; i++)
            {
                var positional = allBindings[i];
                // Create a net
                var net = new Net(this, positional);
                // Add net to datapath
                Nets.Add(net);
                var port = childIpBlock.GetPortAtPosition(i);
                if (port == null)
                {
                    // Port not found
                    var portCount = childIpBlock.inPorts.Count + childIpBlock.outPorts.Count;
                    if (i >= portCount)
                    {
                        var message = new ErrorMessage();
                        message.AddString("Port index out-of-bounds. Trying to connect net '" + allBindings[i]);
                        message.AddString("' to non-existing port at declaration position " + i);
                        message.AddString(" of child datapath '");
                        message.AddEntity(childIpBlock);
                        message.AddString("' at ");
                        message.AddPosition(childIpBlock.StartPosition);
                        message.AddString(".");
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort, message));
                    } else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.UnspecifiedError,
                            bindingMessage("No port at declaration position " + i + " for net '" + allBindings[i] + "'", childIpBlock)));
                    }
                    continue;
                }
                if (port is InPort)
                {
                    net.InPort = port;
                    var resultEntity = GetIdentifier(allBindings[i]);
                    if (resultEntity is Port || resultEntity is Signal || resultEntity is Register)
                    {
                        net.OutPort = resultEntity;
                    }
                    else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort,
                            bindingMessage("Unacceptable input '" + allBindings[i] + "' for positional binding (expected register, signal or port)", childIpBlock)));
                    }
                }
                else if (port is OutPort)
                {
                    net.OutPort = port;
                    var resultEntity = GetIdentifier(allBindings[i]);
                    if (resultEntity is Port || resultEntity is Signal || resultEntity is Register)
                    {
                        net.InPort = resultEntity;
                    }
                    else
                    {
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort,
                            bindingMessage("Unacceptable input '" + allBindings[i] + "' for positional binding (expected register, signal or port)", childIpBlock)));
                    }
                }
            }

        }

        /// <summary>
        /// Names where a use statement of this datapath went wrong, for example "... in use of
        /// 'alu' by datapath 'top' at t.fdl(2,1)".
        /// </summary>
        private ErrorMessage bindingMessage(string text, Block child)
        {
            return ErrorMessage.About(text + " in use of '" + child.LocalName + "' by datapath ", this, "");
        }

        /// <summary>
        /// A name found among both datapaths and IP blocks is treated as a datapath. A name found
        /// in neither is skipped here; Signal.Verify reports it, but only when a signal is bound to
        /// that child.
        /// </summary>
        private void verifyChildDatapaths(List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            foreach (var childDatapathRef in childDatapathRefs.Keys)
            {
                Model model = Model;
                if (model.Datapaths.ContainsKey(childDatapathRef))
                {
                    verifyChildAsDatapath(ref errors, ref warnings, childDatapathRef);
                } else if(model.IPBlocks.ContainsKey(childDatapathRef))
                {
                    verifyChildAsIpBlock(ref errors, ref warnings, childDatapathRef);
                } else
                {
                    continue;
                }
            }
        }
        #endregion VerificationHelpers

        // 1. Create new datapath object
        // 2. Copy and clone all internal state to new datapath
        // Not child datapaths
        public virtual Datapath Clone(string cloneName)
        {
            // The clone keeps the original's parent and source positions, so its errors point at
            // the original declaration.
            Datapath cloned = new Datapath((IEntity<CommonEntity>)parent, cloneName, startPosition, endPosition);
            // Both copies are shallow: the binding arrays and the IPBlock objects are shared with
            // the original.
            cloned.childDatapathRefs = new Dictionary<string, string[]>(childDatapathRefs);
            cloned.childIpBlocks = new Dictionary<string, IPBlock>(childIpBlocks);

            // Ports, registers, signal flow graphs and signals are cloned with the new datapath as
            // their parent. Children, nets and tracers are not copied, so the clone starts with
            // none of them.
            foreach (var inPort in inPorts.Keys)
            {
                cloned.InPorts[inPort] = inPorts[inPort].Clone(cloned);
            }

            foreach (var oPort in outPorts.Keys)
            {
                cloned.outPorts[oPort] = outPorts[oPort].Clone(cloned);
            }

            foreach (var reg in registers.Keys)
            {
                cloned.registers[reg] = registers[reg].Clone(cloned);
            }

            foreach (var signalFlowGraph in signalFlowGraphs.Keys)
            {
                cloned.signalFlowGraphs[signalFlowGraph] = signalFlowGraphs[signalFlowGraph].Clone(cloned);
            }

            foreach (var signal in signals.Keys)
            {
                cloned.signals[signal] = signals[signal].Clone(cloned);
            }

            foreach (var lut in luts.Keys)
            {
                cloned.luts[lut] = luts[lut]; // Lookup tables are shared, not cloned
            }

            return cloned;
        }

        /// <summary>
        /// For each child datapath reference this registers a clone named
        /// "&lt;parent&gt;.&lt;child&gt;" in the model; for example, parent "top" and child "alu" give
        /// "top.alu". Dictionary.Add throws if that name already exists, so expanding the same
        /// datapath twice fails.
        /// </summary>
        public void Expand()
        {
            // References that are IP blocks are skipped. A reference that names neither an IP
            // block nor a datapath makes the Model.Datapaths indexer throw KeyNotFoundException.
            foreach (string childDefinitionName in childDatapathRefs.Keys)
            {
                // An IP block child is shared, not cloned.
                if (Model.IPBlocks.ContainsKey(childDefinitionName))
                    continue;
                var childDefinition = Model.Datapaths[childDefinitionName];
                string bindingName = Name + "." + childDefinitionName;
                var childDefinitionClone = childDefinition.Clone(bindingName);
                // Only the model gains the clone; this datapath's childDatapathRefs still use the
                // definition name as the key.
                Model.Datapaths.Add(bindingName, childDefinitionClone);
            }
        }
    }
}
