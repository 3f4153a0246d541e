using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// A sig (or port, or a register's input): its value comes from the fixed driver of a net,
    /// or else from the one assignment whose sfg is active in this cycle. The value is computed
    /// once per generation, in the signal's own width and sign.
    /// </summary>
    class Signal : AbstractSignal
    {
        private readonly SignalContext context;
        private readonly bool isUserDefined;
        private AbstractSignal driver;
        private Integer value;

        public bool IsUserDefined { get { return isUserDefined; } }

        public Signal(Simulation sim, DatapathContext ctx, Symid id, int wordlength, int sign, string name, bool isUserDefined)
            : base(id, name)
        {
            context = new SignalContext(sim, ctx, id);
            value = new Integer(wordlength, sign == 1);
            this.isUserDefined = isUserDefined;
        }

        internal override void newDefiner(Symid sfg, AbstractSignal definer)
        {
            context.NewDefiner(sfg, definer);
        }

        internal override void defineDriver(AbstractSignal signal)
        {
            driver = signal;
        }

        public bool HasDefiner()
        {
            return driver != null || context.HasDefiner();
        }

        private AbstractSignal source()
        {
            return driver ?? context.ComputeCurrentDefiner();
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            if (generation == g)
                return value;
            if (currentstate == EvaluationState.Evaluation)
            {
                var loop = new List<AbstractSignal>();
                TraceToSignal(Id, loop);
                throw new CombinatorialLoopException(
                    string.Format("Combinatorial loop detected at signal '{0}'", name), loop);
            }
            currentstate = EvaluationState.Evaluation;
            value.ValueCopy(source().Evaluate(ip, g));
            currentstate = EvaluationState.Stable;
            generation = g;
            return value;
        }

        internal override void Assign(Integer v)
        {
            value.ValueCopy(v);
        }

        internal override Integer PeekValue() { return value; }

        internal override uint Width() { return (uint)value.Width; }

        internal override uint Signed() { return (uint)(value.Signed ? 1 : 0); }

        public override bool IsGeneration(long g) { return generation == g; }

        /// <summary>
        /// Follows the drivers back to the signal toSignalId, collecting the signals on the way;
        /// a signal met twice ends the search.
        /// </summary>
        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            if (signals.Contains(this))
                return Id.val == toSignalId.val;
            signals.Add(this);
            if (source().TraceToSignal(toSignalId, signals))
                return true;
            signals.Remove(this);
            return false;
        }
    }
}
