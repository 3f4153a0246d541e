/*
 * Simulator node for the remainder: Compute stores a % b. A zero divisor surfaces as
 * ExpressionEvaluationException, with the same message as division.
 */
using System;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class ModSignal : BinaryOperationSignal
    {
        public ModSignal(Symid id, AbstractSignal left, AbstractSignal right)
            : base(id, left, right)
        {
        }

        protected override void Compute(Integer a, Integer b)
        {
            try
            {
                value.ValueCopy(a % b);
            }
            catch (DivideByZeroException)
            {
                throw new ExpressionEvaluationException("Division by zero");
            }
        }
    }
}
