/*
 * Simulator node for a bit slice. It takes bits from..to of its operand and keeps the operand's
 * sign. Example: from 2 and to 5 give a 4-bit value holding bits 5 down to 2.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// The bit range x[to:from] of its operand; from is the low bit.
    /// </summary>
    class ProxySignal : UnaryOperationSignal
    {
        private readonly int from;
        private readonly int to;

        public ProxySignal(Symid id, AbstractSignal child, int from, int to)
            : base(id, child, to - from + 1, (int)child.Signed())
        {
            this.from = from;
            this.to = to;
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long targetGeneration)
        {
            Integer.GetRange(ref value, left.Evaluate(ip, targetGeneration), from, to);
            return value;
        }

        internal override uint Width() { return (uint)value.Width; }

        internal override uint Signed() { return (uint)(value.Signed ? 1 : 0); }
    }
}
