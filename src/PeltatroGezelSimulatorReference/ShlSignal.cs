using System;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Left shift; the result is wide enough for the largest shift the right operand can hold.
    /// </summary>
    class ShlSignal : BinaryOperationSignal
    {
        public ShlSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right, (int)(left.Width() + (1u << (int)right.Width())),
                  left.Signed() == 1 || right.Signed() == 1)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            Array.Clear(value.content, 0, value.content.Length);
            Integer.ShiftLeft(ref value, a, b.ToUInt());
        }
    }
}
