/*
 * Converts Signed, Unsigned, Integer or StdLogicVector sources to StdLogicVector, including a
 * vector to itself, and prints the call with the target width.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
	public class StdLogicVectorConversion : ConversionBase
	{
        static UnaryTypeMap[] typeMaps = new UnaryTypeMap[]
        {new UnaryTypeMap(Types.Types.Signed, Types.Types.StdLogicVector), 
        new UnaryTypeMap(Types.Types.Unsigned, Types.Types.StdLogicVector), 
        new UnaryTypeMap(Types.Types.Integer, Types.Types.StdLogicVector), 
        new UnaryTypeMap(Types.Types.StdLogicVector, Types.Types.StdLogicVector)};

        public override UnaryTypeMap[] TypeMap
        {
            get
            {
                return StdLogicVectorConversion.typeMaps;
            }
        }

        public StdLogicVectorConversion(int width, Types.Type from)
            : base(width, from) { }

		/// <summary>
		/// The same text is produced whatever the source type; expression x at width 8 gives
		/// conv_std_logic_vector(x, 8).
		/// </summary>
		public override string ToString(string expression)
			{
				return String.Format("conv_std_logic_vector({0}, {1})",
					expression,
					Width);
			}
	}
}
