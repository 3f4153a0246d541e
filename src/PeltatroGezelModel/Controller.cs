using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// Drives one datapath by choosing which of its signal flow graphs run in each cycle. The
    /// parser stores the datapath and graphs by name; Datapath and SignalFlowGraphs hold them once
    /// those names are resolved.
    /// </summary>
    public class Controller : AbstractEntity<Model>, IVerifiable
    {
        public enum ControllerType { FSM, Hardwired, Sequencer, MicroCoded }

        private ControllerType type;
        private string datapathRef = null;
        private readonly List<string> signalFlowGraphRefs;
        private readonly Dictionary<string, State> states;
        private State initialState = null;
        private readonly Dictionary<string, Transition> transitions;
        private Datapath datapath = null;
        private readonly Dictionary<string, SignalFlowGraph> signalFlowGraphs;

        public Controller(Model parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            signalFlowGraphRefs = new List<string>();
            states = new Dictionary<string, State>();
            transitions = new Dictionary<string, Transition>();
            signalFlowGraphs = new Dictionary<string, SignalFlowGraph>();
        }

        public ControllerType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The name of the datapath this controller drives.
        /// </summary>
        public string DatapathRef
        {
            get { return datapathRef; }
            set { datapathRef = value; }
        }

        /// <summary>
        /// The names of the signal flow graphs used, each once, in the order they first appear.
        /// </summary>
        public List<string> SignalFlowGraphRefs
        {
            get { return signalFlowGraphRefs; }
        }

        /// <summary>
        /// Every state of an fsm by name, the initial state included.
        /// </summary>
        public Dictionary<string, State> States
        {
            get { return states; }
        }

        public State InitialState
        {
            get { return initialState; }
            set { initialState = value; }
        }

        /// <summary>
        /// The transition out of each state, keyed by the source state's name.
        /// </summary>
        public Dictionary<string, Transition> Transitions
        {
            get { return transitions; }
        }

        public Datapath Datapath
        {
            get { return datapath; }
            internal set { datapath = value; }
        }

        public Dictionary<string, SignalFlowGraph> SignalFlowGraphs
        {
            get { return signalFlowGraphs; }
        }

        /// <summary>
        /// Resolves the datapath and the graphs named by the parser, makes this the datapath's
        /// controller, and checks what the simulator and the VHDL converter rely on: a hardwired
        /// controller and each fsm transition run at least one graph, each graph once; a sequencer
        /// has steps; an fsm has an initial state and a transition out of every declared state
        /// to declared states, on conditions that read no signal or port.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, startPosition);
            signalFlowGraphs.Clear();
            datapath = datapathRef != null && parent.Datapaths.ContainsKey(datapathRef) ? parent.Datapaths[datapathRef] : null;
            if (datapath == null)
            {
                errors.Add(new VerificationError(VerificationErrorType.ControllerUnknownDatapath,
                    ErrorMessage.About("Controller ", this, " drives '" + datapathRef + "', which is no datapath")));
                return;
            }
            datapath.controller = this;
            foreach (string name in signalFlowGraphRefs)
            {
                if (!datapath.SignalFlowGraphs.ContainsKey(name))
                    errors.Add(new VerificationError(VerificationErrorType.ControllerUnknownSfg,
                        ErrorMessage.About("Controller ", this, " names signal flow graph '" + name + "', which datapath '" + datapathRef + "' lacks")));
                else if (!signalFlowGraphs.ContainsKey(name))
                    signalFlowGraphs.Add(name, datapath.SignalFlowGraphs[name]);
            }
            if (type == ControllerType.Hardwired)
                verifySfgList(errors, signalFlowGraphRefs.ToArray(), this);
            else if (type == ControllerType.Sequencer && signalFlowGraphRefs.Count == 0)
                errors.Add(new VerificationError(VerificationErrorType.ControllerNoTransitions,
                    ErrorMessage.About("Sequencer ", this, " has no steps")));
            else if (type == ControllerType.FSM)
                verifyFsm(ref errors, ref warnings);
        }

        private void verifyFsm(ref List<VerificationError> errors, ref List<VerificationWarning> warnings)
        {
            if (initialState == null)
                errors.Add(new VerificationError(VerificationErrorType.ControllerNoInitialState,
                    ErrorMessage.About("Fsm ", this, " has no initial state")));
            if (transitions.Count == 0)
                errors.Add(new VerificationError(VerificationErrorType.ControllerFsmNoTransitions,
                    ErrorMessage.About("Fsm ", this, " has no transitions")));
            else
                foreach (State state in states.Values)
                    if (!transitions.ContainsKey(state.LocalName))
                        errors.Add(new VerificationError(VerificationErrorType.ControllerStateNoTransition,
                            ErrorMessage.About("State ", state, " has no transition")));
            foreach (Transition transition in transitions.Values)
            {
                if (!states.ContainsKey(transition.SourceState))
                    errors.Add(new VerificationError(VerificationErrorType.ControllerUndeclaredSourceState,
                        ErrorMessage.About("Transition ", transition, " leaves a state that is not declared")));
                verifyTransition(ref errors, ref warnings, transition);
            }
        }

        /// <summary>
        /// Every conditional transition has a first and a second transition, so the walk reaches
        /// each branch of an if/then/else chain.
        /// </summary>
        private void verifyTransition(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, Transition transition)
        {
            if (transition.Condition == null)
            {
                if (transition.FirstTargetState != null && !states.ContainsKey(transition.FirstTargetState))
                    errors.Add(new VerificationError(VerificationErrorType.ControllerUndeclaredTargetState,
                        ErrorMessage.About("Transition ", transition, " goes to undeclared state '" + transition.FirstTargetState + "'")));
                verifySfgList(errors, transition.FirstTargetSfgs, transition);
                return;
            }
            transition.Condition.Verify(ref errors, ref warnings, datapath, null);
            List<LeafExpression> leaves = new List<LeafExpression>();
            transition.Condition.GetDependentLeafExpressions(ref leaves);
            foreach (LeafExpression leaf in leaves)
            {
                if (leaf.ReferencedEntity is Signal)
                    errors.Add(conditionError(VerificationErrorType.FsmConditionReferencesSignal, "signal", transition, leaf));
                else if (leaf.ReferencedEntity is InPort)
                    errors.Add(conditionError(VerificationErrorType.FsmConditionReferencesInPort, "in port", transition, leaf));
                else if (leaf.ReferencedEntity is OutPort)
                    errors.Add(conditionError(VerificationErrorType.FsmConditionReferencesOutPort, "out port", transition, leaf));
            }
            verifyTransition(ref errors, ref warnings, transition.FirstTransition);
            verifyTransition(ref errors, ref warnings, transition.SecondTransition);
        }

        private static VerificationError conditionError(VerificationErrorType type, string kind, Transition transition, LeafExpression leaf)
        {
            return new VerificationError(type, ErrorMessage.About("The condition of transition ", transition,
                " reads " + kind + " '" + leaf.Value + "'; a condition may read registers only"));
        }

        private static string kind(CommonEntity where)
        {
            return where is Transition ? "Transition " : "Controller ";
        }

        /// <summary>
        /// The graphs that one cycle runs: at least one (a "$trace" alone gives none), and none
        /// twice.
        /// </summary>
        private static void verifySfgList(List<VerificationError> errors, string[] sfgs, CommonEntity where)
        {
            if (sfgs == null || sfgs.Length == 0)
                errors.Add(new VerificationError(VerificationErrorType.ControllerNoSfg,
                    ErrorMessage.About(kind(where), where, " runs no signal flow graph")));
            else if (new HashSet<string>(sfgs).Count < sfgs.Length)
                errors.Add(new VerificationError(VerificationErrorType.ControllerMultipleSfg,
                    ErrorMessage.About(kind(where), where, " names a signal flow graph more than once")));
        }
    }
}
