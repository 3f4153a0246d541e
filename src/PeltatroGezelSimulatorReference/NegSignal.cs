/*
 * Implements arithmetic negation: each evaluation negates the operand's value into this signal's
 * value, which keeps the operand's width and sign.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
	class NegSignal : UnaryOperationSignal
	{
        public NegSignal(Symid id, AbstractSignal left) :
            base(id, left, (int)left.Width(), (int)left.Signed())
		{ /* nothing */ }
		
        internal override Integer Evaluate(AbstractIpBlock ip, long targetGeneration)
		{
			Integer.Negate(ref value, left.Evaluate(ip, targetGeneration));
			return value;
		}
	}
}
