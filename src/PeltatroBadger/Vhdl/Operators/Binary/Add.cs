/*
 * Addition operator offering two static tables of operand type maps plus a renderer for the VHDL
 * expression. Every entry pairs two operand types with std_logic_vector. The two tables share
 * their mixed signed/unsigned entries and differ only in whether Signed/Signed or
 * Unsigned/Unsigned comes first.
 */
using System;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class Add : BinaryFunction
    {
        /// <summary>
        /// Static, so every Add instance returns this same array.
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

        public Add() { }

        /// <summary>
        /// Width is ignored; the output is the operands joined by a plus sign.
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} + {1}", left, right);
        }
    }
}
