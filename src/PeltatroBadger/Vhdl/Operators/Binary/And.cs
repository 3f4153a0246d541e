/*
 * Gives the VHDL `and` operator its allowed operand and result types for type resolution, and
 * prints it as infix text between two already rendered operands.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
	/// <summary>
	/// Logical and. The same table serves both signedness modes because the operator does not
	/// depend on signedness.
	/// </summary>
	public class And : BinaryFunction
	{
        /// <summary>
        /// Each entry lists left, right and result types; vector `and` vector appears twice, once
        /// giving a vector and once giving a Boolean with an extra `true` argument.
        /// </summary>
        static BinaryTypeMap[] typeMaps = new BinaryTypeMap[] {
            new BinaryTypeMap(
                Types.Types.StdLogicVector, Types.Types.StdLogicVector, 
                Types.Types.StdLogicVector),
            new BinaryTypeMap(
                Types.Types.StdLogicVector, Types.Types.StdLogicVector, 
                Types.Types.Boolean, true),
            new BinaryTypeMap(
                Types.Types.StdLogic, Types.Types.StdLogic,
                Types.Types.StdLogic),
            new BinaryTypeMap(
                Types.Types.Boolean, Types.Types.Boolean,
                Types.Types.Boolean), };

        public override BinaryTypeMap[] SignedTypeMaps
        {
            get
            {
                return And.typeMaps;
            }
        }
        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get
            {
                return And.typeMaps;
            }
        }

		public And() {}

		/// <summary>
		/// The width argument is not used, so the text is the same for any operand width.
		/// </summary>
		public override string ToString(string left, string right, int width)
		{
			return String.Format("{0} and {1}", left, right);
		} 
	}
}
