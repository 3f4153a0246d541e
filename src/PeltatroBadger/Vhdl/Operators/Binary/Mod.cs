/*
 * Describes the VHDL 'mod' operator for the code generator: the operand type pairs it accepts in
 * signed and in unsigned contexts, and its text. Both tables give a std_logic_vector result, and
 * the two mixed signed/unsigned pairs appear in both.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    /// <summary>
    /// Modulus. The tables mirror Div; "mod" on signed and unsigned operands comes from the
    /// std_logic_arithext package.
    /// </summary>
    public class Mod : BinaryFunction
    {
        /// <summary>
        /// In a signed context only pairs with at least one signed operand are listed; the
        /// unsigned-unsigned pair exists only in the other table.
        /// </summary>
        private static BinaryTypeMap[] signedTypeMaps = new BinaryTypeMap[]
        {   new BinaryTypeMap(Types.Types.Signed, Types.Types.Signed, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.StdLogicVector),
            new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.StdLogicVector)
        };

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
        /// The width is not used, so the text is the bare infix form: for example, x and y give "x
        /// mod y".
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} mod {1}", left, right);
        }
    }
}
