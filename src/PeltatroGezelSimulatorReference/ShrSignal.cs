/*
 * Shift-right node of the reference simulator: Compute copies the left operand shifted right by
 * the right operand, taken as an int, into the signal's cached value.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class ShrSignal : BinaryOperationSignal
    {
        public ShrSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            value.ValueCopy(a >> b.ToInt());
        }
    }
}
