/*
 * Gives one-operand operation signals a stored result value and an operand. Width, Signed and
 * TraceToSignal pass through to the operand, and PeekValue returns the last stored result without
 * evaluating.
 */
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
	abstract class UnaryOperationSignal : AbstractSignal
	{
		protected Integer value;
		protected readonly AbstractSignal left;
		
		public UnaryOperationSignal(Symid id, AbstractSignal left) :
            base(id, null)
		{
			this.left = left;
            // this.Width() reads left.Width(), so left must be assigned on the line before.
            this.value = new Integer((int)this.Width(), 0, this.Signed() == 1);
		}
		
		public UnaryOperationSignal(Symid id, AbstractSignal left, int wlen, int sign) :
            base(id, null)
		{ this.left = left; value = new Integer(wlen, sign == 1); }
		
		internal override Integer PeekValue() { return value; }

        /// <summary>
        /// True only when the stored generation equals g; the constructors leave it at 0.
        /// </summary>
        public override bool IsGeneration(long g) { return generation == g; }
        
        internal override uint Width()
        {
            return left.Width();
        }

        internal override uint Signed()
        {
            return left.Signed();
        }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return left.TraceToSignal(toSignalId, signals);
        }
	}
}
