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

        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
        }
    }
}
