/*
 * Implements a type cast: it evaluates the operand and copies that value into an Integer with the
 * cast's own width and sign, and Width and Signed report that cast type rather than the operand's.
 */
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
	class CastSignal : UnaryOperationSignal
	{
        public CastSignal(
            Symid id, int bitwidth, int sign, AbstractSignal left) :
            base(id, left, (int)left.Width(), (int)left.Signed())
		{ 
            // The base constructor built a value with the operand's width and sign; this replaces
            // it with the requested cast width and sign.
            this.value = new Integer(bitwidth, sign == 1);
        }
		
        internal override Integer Evaluate(AbstractIpBlock ip, long targetGeneration)
		{
			value.ValueCopy(left.Evaluate(ip, targetGeneration));
			return value;
		}

        internal override uint Width()
        {
            return (uint)value.Width;
        }

        internal override uint Signed()
        {
            return (uint)(value.Signed ? 1 : 0);
        }
	}
}
