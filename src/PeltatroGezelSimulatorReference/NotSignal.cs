/*
 * Implements bitwise inversion: each evaluation writes the complement of the operand's value into
 * this signal's value, which keeps the operand's width and sign.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
	class NotSignal : UnaryOperationSignal
	{
        public NotSignal(Symid id, AbstractSignal left) :
            base(id, left, (int)left.Width(), (int)left.Signed())
		{ /* nothing */ }
		
        internal override Integer Evaluate(AbstractIpBlock ip, long targetGeneration)
		{
            
            Integer.Not(ref value, left.Evaluate(ip, targetGeneration));
			return value;
		}
	}
}
