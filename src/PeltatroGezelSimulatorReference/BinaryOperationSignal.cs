using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Base for two-operand expression nodes. By default the result is as wide as the wider
    /// operand and signed if either operand is; the value is computed once per generation.
    /// </summary>
    abstract class BinaryOperationSignal : AbstractSignal
    {
        protected Integer value;
        protected readonly AbstractSignal left;
        protected readonly AbstractSignal right;

        public BinaryOperationSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : this(id, left, right, (int)System.Math.Max(left.Width(), right.Width()),
                  left.Signed() == 1 || right.Signed() == 1)
        {
        }

        public BinaryOperationSignal(Symid id, AbstractSignal left, AbstractSignal right, int width, bool signed)
            : base(id, null)
        {
            this.left = left;
            this.right = right;
            value = new Integer(width, signed);
        }

        /// <summary>
        /// Writes the result for the operand values a and b into value.
        /// </summary>
        protected abstract void Compute(Integer a, Integer b);

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            if (generation != g)
            {
                Compute(left.Evaluate(ip, g), right.Evaluate(ip, g));
                generation = g;
            }
            return value;
        }

        internal override Integer PeekValue() { return value; }

        internal override uint Width() { return (uint)value.Width; }

        internal override uint Signed() { return (uint)(value.Signed ? 1 : 0); }

        public override bool IsGeneration(long g) { return generation == g; }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return left.TraceToSignal(toSignalId, signals) || right.TraceToSignal(toSignalId, signals);
        }
    }
}
