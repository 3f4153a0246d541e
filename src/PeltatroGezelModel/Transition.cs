namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// The transition out of one state of an fsm. An unconditional transition runs its signal
    /// flow graphs and moves to its target. A conditional one chooses between two transitions: if
    /// both are unconditional it is simple, and their targets and graphs are copied into the First
    /// and Second members; otherwise it is nested, and FirstTransition and SecondTransition are
    /// followed.
    /// </summary>
    public class Transition : AbstractEntity<Controller>
    {
        private readonly TransitionType transitionType;
        private readonly Expression condition = null;
        private readonly string firstTargetState = null;
        private readonly string secondTargetState = null;
        private readonly string[] firstTargetSfgs = null;
        private readonly string[] secondTargetSfgs = null;
        private readonly Transition firstTransition = null;
        private readonly Transition secondTransition = null;
        private readonly string sourceState;
        private readonly bool isTrace = false;

        /// <summary>
        /// "sfgs -> target". The target is null when the parser found none.
        /// </summary>
        public Transition(Controller parent, string targetState, string[] sfgs, bool isTrace, string sourceState, Position startPosition, Position endPosition)
            : base(parent, sourceState, startPosition, endPosition)
        {
            transitionType = TransitionType.SimpleUnconditional;
            firstTargetState = targetState;
            firstTargetSfgs = sfgs;
            this.isTrace = isTrace;
            this.sourceState = sourceState;
        }

        /// <summary>
        /// "if (condition) then thenTransition else elseTransition".
        /// </summary>
        public Transition(Controller parent, Expression condition, Transition thenTransition, Transition elseTransition, string sourceState, Position startPosition, Position endPosition)
            : base(parent, sourceState, startPosition, endPosition)
        {
            this.condition = condition;
            firstTransition = thenTransition;
            secondTransition = elseTransition;
            this.sourceState = sourceState;
            if (thenTransition.TransitionType == TransitionType.SimpleUnconditional && elseTransition.TransitionType == TransitionType.SimpleUnconditional)
            {
                transitionType = TransitionType.SimpleConditional;
                firstTargetState = thenTransition.FirstTargetState;
                firstTargetSfgs = thenTransition.FirstTargetSfgs;
                secondTargetState = elseTransition.FirstTargetState;
                secondTargetSfgs = elseTransition.FirstTargetSfgs;
            }
            else
            {
                transitionType = TransitionType.Nested;
            }
        }

        public TransitionType TransitionType
        {
            get { return transitionType; }
        }

        /// <summary>
        /// Null for an unconditional transition.
        /// </summary>
        public Expression Condition
        {
            get { return condition; }
        }

        public string FirstTargetState
        {
            get { return firstTargetState; }
        }

        public string SecondTargetState
        {
            get { return secondTargetState; }
        }

        public string[] FirstTargetSfgs
        {
            get { return firstTargetSfgs; }
        }

        public string[] SecondTargetSfgs
        {
            get { return secondTargetSfgs; }
        }

        public Transition FirstTransition
        {
            get { return firstTransition; }
        }

        public Transition SecondTransition
        {
            get { return secondTransition; }
        }

        public string SourceState
        {
            get { return sourceState; }
        }

        /// <summary>
        /// True when the graph list held $trace.
        /// </summary>
        public bool IsTrace
        {
            get { return isTrace; }
        }
    }
}
