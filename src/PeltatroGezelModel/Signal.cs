/*
 * Models a named signal with a fixed width and signedness, the expressions that define it, and
 * optionally a stimulus or a child out port that drives it. For a signal owned by a datapath,
 * Verify scans the parent's use-statement bindings for this signal's local name and looks up the
 * child port at the matching position. A child out port becomes the signal's driver and counts as
 * its source. A child in port needs no action, and the scan goes on. If no binding ends the check
 * first, a signal with no definers gets an error.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class Signal : AbstractEntity<CommonEntity>, ISignalEntity, ITypedEntity
    {
        /// <summary>
        /// Driving stimulus.
        /// </summary>
        Stimulus driver = null;

        /// <summary>
        /// Driving output port.
        /// </summary>
        OutPort outportDriver = null;

        /// <summary>
        /// Only signals whose parent is a Datapath get binding and definer checks; any other signal
        /// has only its name checked. Each error or out-port match returns at once, so any later
        /// bindings are not examined.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, StartPosition);
            if (parent is Datapath)
            {
                Datapath datapathParent = parent as Datapath;
                // Detect datapath child port bindings to this signal
                foreach (string childName in datapathParent.ChildDatapathRefs.Keys)
                {
                    string[] portbinds = datapathParent.ChildDatapathRefs[childName];
                    for (int i = 0; i < portbinds.Length; ++i)
                    {
                        string bind = portbinds[i];
                        // Matching is by plain text against the local name. For example, in a use
                        // statement "alu(a, s)" a signal named "s" matches at i = 1 and is checked
                        // against alu's second declared port.
                        if (bind == localName)
                        {
                            // Find the datapath
                            Block childBlock;
                            // Datapath names are tried before IP block names, in the same order
                            // Datapath.verifyChildDatapaths uses.
                            if (Model.Datapaths.ContainsKey(childName))
                            {
                                childBlock = Model.Datapaths[childName];
                            }
                            else if (Model.IPBlocks.ContainsKey(childName))
                            {
                                childBlock = Model.IPBlocks[childName];
                            }
                            else
                            {
                                var message = new ErrorMessage(String.Format("Signal '{0}' bound to non-existing datapath or IP-block '{1}' at ", Name, childName));
                                message.AddPosition(startPosition);
                                var error = new VerificationError(VerificationErrorType.NoSuchDatapathOrIpBlock, message);
                                errors.Add(error);
                                return;
                            }

                            // Find the port
                            Port childPort = childBlock.GetPortAtPosition(i);
                            // Child port exist?
                            if (childPort == null)
                            {
                                var message = new ErrorMessage();
                                message.AddString("Port bound to connection '" + bind + "' in use-statement of datapath '´");
                                message.AddEntity(childBlock);
                                message.AddString("' was not found at ");
                                message.AddPosition(startPosition);
                                var error = new VerificationError(VerificationErrorType.ChildDatapathPortListError, message);
                                errors.Add(error);
                                return;
                            }
                            else
                            {
                                // A signal that already has a defining expression cannot also be
                                // driven by a child out port; that combination is reported as
                                // multiple definers.
                                if (definers.Count > 0 && childPort is OutPort)
                                {
                                    errors.Add(buildMultipleDefinersError());
                                    return;
                                }
                                // A child in port reads from this signal, so it neither drives the
                                // signal nor stops the scan; the signal still needs its own
                                // definer.
                                if (childPort is InPort)
                                {
                                }
                                else if (childPort is OutPort)
                                {
                                    // Returning here skips the no-definer check, because the
                                    // child's out port is the signal's source.
                                    outportDriver = childPort as OutPort;
                                    return;
                                }
                                else
                                {
                                    var message = new ErrorMessage();
                                    message.AddString("Expected out port at position " + i + " in port list of use datapath statement for '");
                                    message.AddEntity(childBlock);
                                    message.AddString("'");
                                    var error = new VerificationError(VerificationErrorType.ChildDatapathPortListError, message);
                                    errors.Add(error);
                                    return;
                                }
                            }
                        }
                    }
                }
                // Reached only when no binding caused an early return, including when the signal
                // has no bindings at all.
                if (definers.Count == 0)
                {
                    errors.Add(buildNoDefinerError());
                }
            }
        }

        private VerificationError buildNoDefinerError()
        {
            var message = new ErrorMessage();
            message.AddString("Signal ");
            message.AddEntity(this);
            message.AddString(" at position ");
            message.AddPosition(startPosition);
            message.AddString(" has no definers");
            return new VerificationError(VerificationErrorType.UnspecifiedError, message);
        }
        
        private VerificationError buildMultipleDefinersError()
        {
            var message = new ErrorMessage();
            message.AddString("Signal ");
            message.AddEntity(this);
            message.AddString(" at position ");
            message.AddPosition(startPosition);
            message.AddString(" has multiple definers");
            return new VerificationError(VerificationErrorType.UnspecifiedError, message);
        }

        /// <summary>
        /// The width of this signal.
        /// </summary>
        public int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Is this signal of type signed?
        /// </summary>
        public bool Signed
        {
            get { return signed; }
        }

        public Stimulus Driver
        {
            get { return driver; }
            set { driver = value; }
        }

        public OutPort OutportDriver
        {
            get { return outportDriver; }
            internal set { outportDriver = value; }
        }

        public List<Expression> Definers
        {
            get { return definers; }
        }

        public Dictionary<Expression, SignalFlowGraph> DefiningSignalFlowGraphs
        {
            get { return definingSignalFlowGraphs; }
        }
        
        #region Signal date-fields

        /// <summary>
        /// Width of the signal in the GEZEL file, or:
        /// Function: Width
        ///  - Declaration: Declared width
        ///  - Instance: Inferred from signal definition
        /// </summary>
        private readonly int width;

        /// <summary>
        /// True if this signal is declared as being signed or unsigned, otherwise false.
        /// Function: Signedness
        ///  - Declaration: Declared signedness
        ///  - Instance: Inferred from signal definition
        /// </summary>
        private readonly bool signed;

        /// <summary>
        /// Every signal *must* have one and only one source which
        /// is defining/driving it.
        /// </summary>
        private List<Expression> definers;
        private Dictionary<Expression, SignalFlowGraph> definingSignalFlowGraphs;
        #endregion

        #region Constructors

        /// <summary>
        /// For subclasses: no name, width 0, unsigned, and empty definer collections.
        /// </summary>
        protected Signal(CommonEntity parent)
            : base(parent, null)
        {
            width = 0;
            signed = false;
            definers = new List<Expression>();
            definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
        }

        public Signal(CommonEntity parent, String name, int width, bool signed)
            : base(parent, name)
        {
            this.width = width;
            this.signed = signed;
            definers = new List<Expression>();
            definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
        }

        public Signal(CommonEntity parent, String name, int width, bool signed, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            this.width = width;
            this.signed = signed;
            definers = new List<Expression>();
            definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
        }
        #endregion

        /// <summary>
        /// Only the name, width, signedness and positions carry over to the new parent. The clone
        /// has no definers, defining signal flow graphs, stimulus driver or out-port driver.
        /// </summary>
        public Signal Clone(CommonEntity newParent)
        {
            return new Signal(newParent, localName, Width, Signed, startPosition, endPosition);
        }
    }
}
