/*
 * Unary operator that renders its operand as conv_integer(...). It accepts integer, signed and
 * unsigned operands, each mapped to an integer result.
 */
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
	public class IntegerConversion : UnaryFunction
	{
		private static UnaryTypeMap[] typeMaps = new UnaryTypeMap[] {
			new UnaryTypeMap(Types.Types.Integer, Types.Types.Integer), 
			new UnaryTypeMap(Types.Types.Signed, Types.Types.Integer), 
			new UnaryTypeMap(Types.Types.Unsigned, Types.Types.Integer)

			// StdLogic, however, should not be included here, conv functions already exist
		};
		public override UnaryTypeMap[] TypeMap
		{
			get
			{
				return typeMaps;
			}
		}

		#region To string methods
		/// <summary>
		/// Wraps the already-rendered operand text as is, with no further parentheses.
		/// </summary>
		public override string ToString(string expression)
		{
			return "conv_integer(" + expression + ")";
		}
		#endregion
	}
}
