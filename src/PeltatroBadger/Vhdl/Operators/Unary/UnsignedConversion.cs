/*
 * Converts a StdLogicVector or a single StdLogic to Unsigned, choosing the printed form by the
 * source type.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
	public class UnsignedConversion : ConversionBase
	{
		static UnaryTypeMap[] typeMaps = new UnaryTypeMap[] { 
			new UnaryTypeMap(Types.Types.StdLogicVector, Types.Types.Unsigned),
			new UnaryTypeMap(Types.Types.StdLogic, Types.Types.Unsigned)};

		public override UnaryTypeMap[] TypeMap
		{
			get
			{
				return UnsignedConversion.typeMaps;
			}
		}

		public UnsignedConversion(int width, Types.Type from) : base(width, from) {}

		public override string ToString(string expression)
		{
			// A vector is wrapped in unsigned() with no width given. A single bit is first passed
			// through logic_zero_ext with Width, so b at width 4 gives unsigned(logic_zero_ext(b,
			// 4)). Any other source throws VhdlModelException.
			if (From == Types.Types.StdLogicVector)
			{
				return String.Format("unsigned({0})", expression);
			}
			else if (From == Types.Types.StdLogic)
			{
				return String.Format("unsigned(logic_zero_ext({0}, {1}))", expression, Width);
			}
			else
			{
				string s = String.Format("Unsupported source type for conversion ({0})", From.GetType());
				throw new VhdlModelException(s);
			}
		}
	}
}
