/*
 * Subtraction operator offering the same operand type tables as Add, with the Signed/Signed pair
 * in the signed table and the Unsigned/Unsigned pair in the unsigned one, each mapped to
 * std_logic_vector. The operands are rendered joined by a minus sign.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class Sub : BinaryFunction
    {
        /// <summary>
        /// Static, so every Sub instance returns this same array.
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

        public Sub() { }

        /// <summary>
        /// Width is ignored, e.g. a and b give a - b.
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} - {1}", left, right);
        }
    }
}
