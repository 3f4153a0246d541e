/*
 * Simulator node for equality: the base receives 1 and false, and Compute stores 1 when a equals
 * b, otherwise 0.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class EqSignal : BinaryOperationSignal
    {
        public EqSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right, 1, false)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            value.Assign(a == b ? 1 : 0);
        }
    }
}
