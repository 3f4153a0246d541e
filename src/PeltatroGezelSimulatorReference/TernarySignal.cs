/*
 * Selection node of the reference simulator. It overrides Evaluate so that the condition decides
 * which single operand is evaluated, and the result is cached per generation like the other nodes.
 */
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// cond ? left : right; only the chosen branch is evaluated.
    /// </summary>
    class TernarySignal : BinaryOperationSignal
    {
        private readonly AbstractSignal condition;

        public TernarySignal(Symid id, AbstractSignal condition, AbstractSignal left, AbstractSignal right)
            : base(id, left, right)
        {
            this.condition = condition;
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            // The generation stamp makes the choice once per generation g; later calls with the
            // same g return the stored value without evaluating anything.
            if (generation != g)
            {
                // A zero condition picks right and any nonzero value picks left, so a condition of
                // 2 selects left.
                var chosen = condition.Evaluate(ip, g).IsZero() ? right : left;
                value.ValueCopy(chosen.Evaluate(ip, g));
                generation = g;
            }
            return value;
        }

        protected override void Compute(Integer a, Integer b) { }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            // Tracing searches the condition first, then the base's operands, and stops at the
            // first match.
            return condition.TraceToSignal(toSignalId, signals) || base.TraceToSignal(toSignalId, signals);
        }
    }
}
