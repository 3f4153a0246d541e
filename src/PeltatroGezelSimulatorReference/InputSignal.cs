/*
 * Simulator node for a block's input port. Evaluate copies the driver's value into this port's own
 * width and sign, at most once per generation, and TraceToSignal follows the driver to report
 * combinatorial loops. defineDriver must be called before the first Evaluate.
 */
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// An input port: takes the value of the net or stimulus driving it, in its own width and
    /// sign, once per generation.
    /// </summary>
    class InputSignal : AbstractSignal
    {
        private AbstractSignal driver;
        private Integer value;

        public InputSignal(Symid id, int width, int sign, string name)
            : base(id, name)
        {
            value = new Integer(width, sign == 1);
        }

        internal override void defineDriver(AbstractSignal signal)
        {
            driver = signal;
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            // A second call in the same generation returns the cached value without evaluating the
            // driver again.
            if (generation == g)
                return value;
            if (driver == null)
                throw new SignalDefinerException(string.Format("No driver for input port '{0}'", name));
            // If the state is still Evaluation, this call has come back into itself through the
            // driver chain.
            if (currentstate == EvaluationState.Evaluation)
            {
                var loop = new List<AbstractSignal>();
                // The loop list starts with this input and holds the signals that lead back to it.
                TraceToSignal(Id, loop);
                throw new CombinatorialLoopException(
                    string.Format("Combinatorial loop detected at input '{0}'", name), loop);
            }
            currentstate = EvaluationState.Evaluation;
            value.ValueCopy(driver.Evaluate(ip, g));
            currentstate = EvaluationState.Stable;
            generation = g;
            return value;
        }

        internal override Integer PeekValue() { return value; }

        internal override uint Width() { return (uint)value.Width; }

        internal override uint Signed() { return (uint)(value.Signed ? 1 : 0); }

        public override bool IsGeneration(long g) { return generation == g; }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            // Reached again: the path is a loop, and it counts only if this is the signal being
            // sought.
            if (signals.Contains(this))
                return Id.val == toSignalId.val;
            signals.Add(this);
            if (driver != null && driver.TraceToSignal(toSignalId, signals))
                return true;
            // Removed on a dead end, so the list keeps only the path that reaches the target.
            signals.Remove(this);
            return false;
        }
    }
}
