/*
 * Simulator node for bitwise inclusive or: Compute stores a | b into the node's value with
 * ValueCopy.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class IorSignal : BinaryOperationSignal
    {
        public IorSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            value.ValueCopy(a | b);
        }
    }
}
