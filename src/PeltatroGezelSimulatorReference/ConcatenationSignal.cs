using System;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// x # y: x in the high bits, y in the low bits. The parser stores y as the left operand,
    /// and Concat puts its first operand in the low bits.
    /// </summary>
    class ConcatenationSignal : BinaryOperationSignal
    {
        public ConcatenationSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right, (int)(left.Width() + right.Width()),
                  left.Signed() == 1 || right.Signed() == 1)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            Array.Clear(value.content, 0, value.content.Length);
            Integer.Concat(ref value, a, b);
        }
    }
}
