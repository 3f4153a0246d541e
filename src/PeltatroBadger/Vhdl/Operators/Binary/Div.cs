/*
 * Describes VHDL division as a binary operator through two static type-map tables and a text
 * formatter. The SignedTypeMaps and UnsignedTypeMaps overrides hand out the two tables. ToString
 * places the division operator between operand strings that have already been rendered.
 */
using System;

using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    //////////////////////////////////////////////////////
    ///   Division
    ///   

    public class Div : BinaryFunction
    {
        /// <summary>
        /// Each entry pairs two operand types with StdLogicVector as its third type. This table
        /// starts with Signed/Signed and the unsigned table with Unsigned/Unsigned. Both tables
        /// then list the same two mixed pairs, Unsigned with Signed and Signed with Unsigned, in
        /// the same order.
        /// </summary>
        static Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] signedTypeMaps = {
                                                                             new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Signed,  Peltatro.Badger.Vhdl.Types.Types.Signed,  Peltatro.Badger.Vhdl.Types.Types.StdLogicVector),
                                                                             new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Unsigned, Peltatro.Badger.Vhdl.Types.Types.Signed,  Peltatro.Badger.Vhdl.Types.Types.StdLogicVector),
                                                                             new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Signed, Peltatro.Badger.Vhdl.Types.Types.Unsigned, Peltatro.Badger.Vhdl.Types.Types.StdLogicVector)
                                                                         };

        static Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] unsignedTypeMaps = {
                                                                               new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Unsigned,  Peltatro.Badger.Vhdl.Types.Types.Unsigned,  Peltatro.Badger.Vhdl.Types.Types.StdLogicVector),
                                                                               new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Unsigned, Peltatro.Badger.Vhdl.Types.Types.Signed,  Peltatro.Badger.Vhdl.Types.Types.StdLogicVector),
                                                                               new BinaryTypeMap(Peltatro.Badger.Vhdl.Types.Types.Signed, Peltatro.Badger.Vhdl.Types.Types.Unsigned, Peltatro.Badger.Vhdl.Types.Types.StdLogicVector)
                                                                         };

        public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] SignedTypeMaps { get { return signedTypeMaps; } }

        public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] UnsignedTypeMaps { get { return unsignedTypeMaps; } }

        /// <summary>
        /// The width argument does not change the text: left "a" and right "b" give "a / b" at any
        /// width. The operands are not parenthesized, so the result keeps exactly the grouping
        /// present in the strings passed in.
        /// </summary>
        public override string ToString(string left, string right, int width) { return String.Format("{0} / {1}", left, right); }
    }//class...
}//namespace...
