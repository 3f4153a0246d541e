using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
	/// <summary>
	/// A literal in an expression. Its value is fixed at construction and returned unchanged for
	/// every generation.
	/// </summary>
	internal class ConstantSignal : AbstractSignal
	{
        readonly private Integer value;

        /// <summary>
        /// Parses a constant (defined in expression) as signal.
        /// </summary>
        /// <param name="id">The <see cref="Symid"/> of the expression.</param>
        /// <param name="str">The string representation of the expression.</param>
		public ConstantSignal(Symid id, string str) :
            base(id, null)
		{ value = new Integer(str); }
		
        /// <summary>
        /// Stores the given Integer itself, so the signal shares that instance with the caller.
        /// </summary>
        public ConstantSignal(Symid id, Integer i) :
            base(id, null)
		{ value = i; }
		
        internal override uint Width()
        {
            return (uint)value.Width;
        }

        internal override uint Signed()
        {
            return (uint)(value.Signed ? 1 : 0);
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long targetGeneration)
		{ return value; }
		
        /// <summary>
        /// A constant has no driver, so tracing never reaches another signal through it.
        /// </summary>
        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return false;
        }
		
        internal override Integer PeekValue() { return value; }
	}
}
