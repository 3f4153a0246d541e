/*
 * Builds a VHDL entity model from one controller's datapath, as the shared base for concrete
 * entity kinds. The constructor declares the datapath's signals, registers, in and out ports and
 * lookup tables, and adds an out-port update process when there are out ports. It then converts
 * each signal flow graph's expressions into an ExpressionConverter stored under the graph's name,
 * and adds the clock and reset ports last. A subclass's Convert places those converted statements
 * into processes, and SetupChildDatapaths turns child datapath references into component
 * declarations and port maps.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Predefined;
using Peltatro.Badger.Vhdl.Types;
using TypeConstants = Peltatro.Badger.Vhdl.Types.Types;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Operators.Binary;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators.Unary;
using Peltatro.Badger.Vhdl.Operators;


namespace Peltatro.Badger
{
    public abstract class ConversionEntity : RegisterEntity
    {
        /// <summary>
        /// Holds the configuration and the lookup maps for converted datapaths, cloned datapaths
        /// and IP blocks that SetupChildDatapaths resolves against.
        /// </summary>
        private ConversionContext conversionContext;
        protected Controller controller;
        /// <summary>
        /// Multi-entry lookup tables, keyed by table name and held as ROM array values;
        /// single-entry tables go to convertedLookUpTables as constants instead.
        /// </summary>
        private Dictionary<string, ArrayTypeValue> lookUpTables = new Dictionary<string, ArrayTypeValue>();
        private Dictionary<string, ConstantDeclaration> convertedLookUpTables = new Dictionary<string, ConstantDeclaration>();
        /// <summary>
        /// One converter per signal flow graph, keyed by the graph's local name; filled in the
        /// constructor and read by the subclass's Convert.
        /// </summary>
        private Dictionary<string, ExpressionConverter> convertedSignalFlowGraphExpressions = new Dictionary<string, ExpressionConverter>();
        private Dictionary<string, LeafExpression> constants = new Dictionary<string, LeafExpression>();
        protected Process outPortUpdateProcess;
        /// <summary>
        /// Suffix for the next ROM array type name. Only multi-entry tables advance it, so the
        /// first two such tables get rom_table_0 and rom_table_1 even if single-entry tables come
        /// between them.
        /// </summary>
        private int lookupTableUniqueNameNumber = 0;
        /// <summary>
        /// Stays null unless display directives are converted, so code that uses it must check the
        /// same configuration flag.
        /// </summary>
        private DisplayTraceProcess displayProcess;

        public abstract void Convert();

        protected ConversionContext ConversionContext
        {
            get { return this.conversionContext; }
        }
        public Controller Controller
        {
            get { return this.controller; }
            set { this.controller = value; }
        }
        protected DisplayTraceProcess DisplayProcess
        {
            get { return displayProcess; }
            set { displayProcess = value; }
        }
        public Dictionary<string, ArrayTypeValue> LookUpTables
        {
            get { return lookUpTables; }
            set { lookUpTables = value; }
        }
        public Dictionary<string, ConstantDeclaration> ConvertedLookUpTables
        {
            get { return convertedLookUpTables; }
            set { convertedLookUpTables = value; }
        }
        public Dictionary<string, ExpressionConverter> ConvertedSignalFlowGraphExpressions
        {
            get { return convertedSignalFlowGraphExpressions; }
            set { convertedSignalFlowGraphExpressions = value; }
        }
        public Dictionary<string, LeafExpression> Constants
        {
            get { return constants; }
            set { constants = value; }
        }
        public ConversionEntity(ConversionContext conversionContext, Controller controller)
            : base(controller.Datapath.LocalName)
        {
            this.conversionContext = conversionContext;
            this.controller = controller;
            constants = controller.Model.Constants;

            // Clock and reset are created here with position -1 but are added as ports only at the
            // end of the constructor, after the in and out ports.
            ClockPort = new Peltatro.Badger.Vhdl.Port(new Peltatro.Badger.Vhdl.Types.StdLogic(), null, conversionContext.Configuration.ClockName, PortDirection.In, -1);
            ResetPort = new Peltatro.Badger.Vhdl.Port(new Peltatro.Badger.Vhdl.Types.StdLogic(), null, conversionContext.Configuration.ResetName, PortDirection.In, -1);
            outPortUpdateProcess = new Process("out_port_update", this);

            if (conversionContext.Configuration.ConvertDisplayDirectives)
            {
                // The trace file name comes from the datapath name, so a datapath named "dp"
                // writes to "dp_display.txt".
                displayProcess =
                    new DisplayTraceProcess("display", controller.Datapath.LocalName + "_display.txt",
                    this, this.ResetPort, this.ClockPort);
                this.AddProcess(displayProcess);
            }

            // Without out ports the process would have nothing to be sensitive to.
            if (controller.Datapath.OutPorts.Count > 0)
                AddProcess(outPortUpdateProcess);

            // Signals, registers, ports and tables are all declared before the signal flow graphs
            // are converted, and each converter is given this entity.
            foreach (Peltatro.Gezel.Model.Signal signal in this.controller.Datapath.Signals.Values)
            {
                addSignal(signal);
            }

            foreach (Register register in this.controller.Datapath.Registers.Values)
            {
                addRegister(register);
            }
            foreach (InPort port in this.controller.Datapath.InPorts.Values)
            {
                addInPort(port, port.DeclarationPosition);
            }

            foreach (OutPort port in this.controller.Datapath.OutPorts.Values)
            {
                addOutPort(port, port.DeclarationPosition);
            }

            foreach (LookupTable table in this.controller.Datapath.LookupTables.Values)
            {
                addLookupTable(table);
            }
            convertSignalFlowGraphExpressions();

            this.AddPort(this.ClockPort);
            this.AddPort(this.ResetPort);
        }
        /// <summary>
        /// Must run after every datapath it may reference is in the conversion context, because
        /// each reference is looked up there.
        /// </summary>
        public void SetupChildDatapaths()
        {
            foreach (string refName in this.controller.Datapath.ChildDatapathRefs.Keys)
            {
                ComponentDeclaration declaration = null;

                // Check if this reference is to a child datapath which we are converting
                if (conversionContext.Datapaths.ContainsKey(refName))
                {
                    declaration = conversionContext.Datapaths[refName].GetDeclaration();
                }
                else if (conversionContext.ClonedDatapathToDatapathMap.ContainsKey(refName))
                {
                    string newRefName = conversionContext.ClonedDatapathToDatapathMap[refName];
                    declaration = conversionContext.Datapaths[newRefName].GetDeclaration();
                }
                else if (conversionContext.IpBlocks.ContainsKey(refName))
                {
                    declaration = conversionContext.IpBlocks[refName];
                }
                else
                {
                    string msg = string.Format("Failed to locate implementation of child datapath: '{0}'.", refName);
                    throw new VhdlModelException(msg);
                }


                // Add the child datapath's component declaration to the list of children. The Model does not
                // need to use this list for anything. But can be usefull for Model users.
                this.Children.Add(refName, declaration);

                // Several references to the same implementation share one component declaration,
                // and CompareTo decides which declarations count as the same.
                bool notDeclaredYet = true;
                foreach (IDeclarativeItem item in this.DeclarativeItems)//check is not declare twice
                {
                    if ((item is ComponentDeclaration) && ((ComponentDeclaration)item).CompareTo(declaration))
                        notDeclaredYet = false;
                }
                if (notDeclaredYet)
                    this.AddDeclarativeItem(declaration);

                // Each instance gets the label "label_" plus its reference name, for example
                // label_u1 for reference u1.
                PortMap portMap = new PortMap("label_" + refName, declaration.Name);

                string[] portConnections = controller.Datapath.ChildDatapathRefs[refName];

                // Connections are positional: the i-th connection string goes to the declaration's
                // port at position i.
                for (int i = 0; i < portConnections.Length; i++)
                {
                    portMap.Add(declaration.PortNameAtPosition(i), portConnections[i]);
                }
                // Don't forget about clock and reset, which IP blocks do not have
                if (!conversionContext.IpBlocks.ContainsKey(refName))
                {
                    portMap.Add(conversionContext.Configuration.ClockName, conversionContext.Configuration.ClockName);
                    portMap.Add(conversionContext.Configuration.ResetName, conversionContext.Configuration.ResetName);
                }

                this.AddPortMap(portMap);
            }
        }

        // returns correct VhdlType for this entity
        protected  Peltatro.Badger.Vhdl.Types.Type GetVhdlType(ITypedEntity e)
        {
            // Width 1 maps to std_logic and every other width to a vector of that width, so width
            // 8 gives std_logic_vector of 8 bits.
            if (e.Width != 1)
                return new StdLogicVector(e.Width);
            else
                return new StdLogic();
        }

        /// <summary>
        /// Convert the expressions contained within the signal flow graphs
        /// </summary>
        void convertSignalFlowGraphExpressions()
        {
            // Each graph gets its own converter. Adding it under the graph's local name throws if
            // two graphs share that name.
            foreach (SignalFlowGraph graph in controller.SignalFlowGraphs.Values)
            {
                ExpressionConverter converter = new ExpressionConverter(this, graph);

                List<Peltatro.Gezel.Model.Expression> displayExprs = new List<Peltatro.Gezel.Model.Expression>();

                // Handle the case where we have a signal

                if (graph.Signal != null)
                {
                    // signal present, create a named signal wire in this module.
                    Peltatro.Badger.Vhdl.Types.Type vType = GetVhdlType(graph.Signal);
                    // The wire's name joins the graph name and the signal name, so signal s in
                    // graph run becomes run_s.
                    Peltatro.Badger.Vhdl.Signal s = new Peltatro.Badger.Vhdl.Signal(vType, new GezelType(graph.Signal.Signed, graph.Signal.Width), graph.LocalName + "_" + graph.Signal.LocalName);

                    AddSignal(s);
                    AddDeclarativeItem(s);
                }

                // This goes through addRegister, so a graph register whose name is already taken
                // becomes no new register.
                if (graph.Register != null)
                {
                    addRegister(graph.Register);
                }


                // Assignments are converted in source order as they are met. Display directives
                // are held back and converted only after every assignment of the graph.
                foreach (Peltatro.Gezel.Model.Expression expression in graph.Expressions)
                {
                    if (expression.ExpressionType == ExpressionType.Assignment)
                    {
                        converter.ConvertAssignmentExpression((Peltatro.Gezel.Model.BinaryExpression)expression, true);
                    }
                    else if (expression.ExpressionType == ExpressionType.DisplayDirective)
                    {
                        displayExprs.Add(expression);
                    }
                }
                // When display conversion is off, the collected directives are simply dropped.
                if (displayExprs.Count > 0 && conversionContext.Configuration.ConvertDisplayDirectives)
                {
                    foreach (Peltatro.Gezel.Model.Expression e in displayExprs)
                    {
                        converter.ConvertExpression(converter.Statements, e, true);
                    }

                }

                this.convertedSignalFlowGraphExpressions.Add(graph.LocalName, converter);
            }
        }

        private void addSignal(Peltatro.Gezel.Model.Signal signal)
        {
            Peltatro.Badger.Vhdl.Types.Type type = GetVhdlType(signal);
            // The GezelType keeps signedness and the exact width next to the VHDL type, which only
            // tells a single bit from a vector.
            Peltatro.Badger.Vhdl.Signal sig = new Peltatro.Badger.Vhdl.Signal(type, new GezelType(signal.Signed, signal.Width), signal.LocalName);
            this.AddSignal(sig);
            this.AddDeclarativeItem(sig);
        }

        private void addRegister(Register register)
        {
            // A name stands for one register, as the model resolves it: an sfg's own register
            // that shares the name of one already added is that register.
            if (Registers.ContainsKey(register.LocalName))
                return;

            Peltatro.Badger.Vhdl.Types.Type type = GetVhdlType(register);

            // Registers are kept in the Registers map, not declared here as items; a subclass
            // builds their update process from that map.
            VhdlRegister reg = new VhdlRegister(this, type, new GezelType(register.Signed, register.Width), register.LocalName);
            this.Registers.Add(register.LocalName, reg);

        }

        private void addInPort(InPort port, int position)
        {
            Peltatro.Badger.Vhdl.Types.Type type = GetVhdlType(port);
            Peltatro.Badger.Vhdl.Port p = new Peltatro.Badger.Vhdl.Port(type, new GezelType(port.Signed, port.Width), port.LocalName, PortDirection.In, position);
            this.AddPort(p);
        }

        private void addOutPort(OutPort port, int position)
        {
            Peltatro.Badger.Vhdl.Types.Type type = GetVhdlType(port);

            // Create port to interface the outside world
            Peltatro.Badger.Vhdl.Port p = new Peltatro.Badger.Vhdl.Port(type, new GezelType(port.Signed, port.Width), "out_" + port.LocalName, PortDirection.Out, position);

            // Create internal signal that will ultimately get assigned to the port
            Peltatro.Badger.Vhdl.Signal s = new Peltatro.Badger.Vhdl.Signal(type, new GezelType(port.Signed, port.Width), port.LocalName);

            // The update process copies the internal signal to the port (out_y <= y) and is
            // sensitive to that signal, so the port follows every change.
            this.outPortUpdateProcess.AddSignalToSensitivityList(s);
            SignalAssignmentStatement stmt = new SignalAssignmentStatement(p, new SignalReferenceExpression(this.outPortUpdateProcess.Statements, s));


            this.outPortUpdateProcess.Statements.Add(stmt);

            this.AddDeclarativeItem(s);
            this.AddSignal(s);
            this.AddPort(p);
        }

        private void addLookupTable(LookupTable table)
        {
            // A table with one value becomes a named integer constant of the table's width rather
            // than a ROM.
            if (table.Values.Length == 1)
            {
                // special case; there is only one entry in this table.
                // so we can convert it into a constant
                ConstantDeclaration constantDeclaration = new ConstantDeclaration(new Peltatro.Badger.Vhdl.Types.Integer(table.Width),
                    new GezelType(table.Signed, table.Width), table.LocalName, table.Values[0]);

                this.AddDeclarativeItem(constantDeclaration);
                this.ConvertedLookUpTables.Add(table.LocalName, constantDeclaration);
            }
            else
            {


                // create a new type declaration for this table
                UserDefinedArrayType arrayType =
                    new UserDefinedArrayType("rom_table_" + lookupTableUniqueNameNumber.ToString(), table.Values.Length, new StdLogicVector(table.Width));

                this.AddDeclarativeItem(arrayType);

                ArrayTypeValue arrayValue = new ArrayTypeValue(table.LocalName, true, arrayType);

                foreach (Peltatro.Math.Integer value in table.Values)
                {
                    // Entries are built from each value's string form, in table order, so index i
                    // of the ROM holds table value i.
                    arrayValue.AddEntry(new Value(new StdLogicVector(table.Width), value.ToString()));
                }

                // Adding a second table with the same name throws here; the single-entry branch
                // does the same for duplicates.
                this.LookUpTables.Add(table.LocalName, arrayValue);
                lookupTableUniqueNameNumber++;

                // Add declaration to rom table to this entity
                this.AddDeclarativeItem(arrayValue);
            }
        }
    }
}
