/*
 * Describes VHDL multiplication for the code generator: the operand type pairs it accepts in
 * signed and in unsigned contexts, each giving a std_logic_vector result, and the text that
 * produces that result.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    /// <summary>
    /// Multiplication. The tables mirror Add; since the std_logic_arith product is as wide as both
    /// operands together, the text cuts it back to the result width.
    /// </summary>
    public class Mul : BinaryFunction
    {
        private static BinaryTypeMap[] signedTypeMaps = new BinaryTypeMap[]
        {   new BinaryTypeMap(Types.Types.Signed, Types.Types.Signed, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.StdLogicVector)
        };

        /// <summary>
        /// The unsigned context adds the unsigned pair to the two mixed pairs, which also appear in
        /// the signed table.
        /// </summary>
        private static BinaryTypeMap[] unsignedTypeMaps = new BinaryTypeMap[]
        {   new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Unsigned, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.StdLogicVector)
        };

        public override BinaryTypeMap[] SignedTypeMaps
        {
            get { return signedTypeMaps; }
        }

        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get { return unsignedTypeMaps; }
        }

        /// <summary>
        /// Example: left a, right b and width 8 give conv_std_logic_vector(a * b, 8), so the 16-bit
        /// product of two 8-bit operands is cut to 8 bits.
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("conv_std_logic_vector({0} * {1}, {2})", left, right, width);
        }
    }
}
