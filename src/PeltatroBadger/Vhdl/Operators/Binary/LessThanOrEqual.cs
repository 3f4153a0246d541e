/*
 * Defines the VHDL less-than-or-equal operator: which operand type pairs it accepts and how it
 * prints. The signed and unsigned tables list the same eleven pairs, and each pair yields Boolean.
 * SignedTypeMaps and UnsignedTypeMaps hand these tables to the BinaryFunction base. ToString joins
 * the two operand strings around the operator symbol.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class LessThanOrEqual : BinaryFunction
    {
      /// <summary>
      /// Each row reads: left operand type, right operand type, result type, then a flag that is
      /// true in every row. Mixed pairs such as Unsigned with Integer appear in both orders, so
      /// either operand may come first. For example, Integer &lt;= Unsigned matches the seventh row
      /// and yields Boolean.
      /// </summary>
      private static BinaryTypeMap[] typeMaps = new BinaryTypeMap[]
            {
                new BinaryTypeMap(Types.Types.Boolean, Types.Types.Boolean, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Character, Types.Types.Character, Types.Types.Boolean, true),               
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Integer, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Integer, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Integer, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Integer, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.StdLogic, Types.Types.StdLogic, Types.Types.Boolean, true),
            };



        /// <summary>
        /// Identical rows to the unsigned table, so picking the signed or the unsigned view gives
        /// the same matches for this operator.
        /// </summary>
        private static BinaryTypeMap[] signedTypeMaps =  new BinaryTypeMap[]
            {
                new BinaryTypeMap(Types.Types.Boolean, Types.Types.Boolean, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Character, Types.Types.Character, Types.Types.Boolean, true),               
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Integer, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Integer, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Signed, Types.Types.Integer, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.Integer, Types.Types.Signed, Types.Types.Boolean, true),
                new BinaryTypeMap(Types.Types.StdLogic, Types.Types.StdLogic, Types.Types.Boolean, true),
            };

        public override BinaryTypeMap[] SignedTypeMaps
        {
            get { return signedTypeMaps; }
        }

        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get { return typeMaps; }
        }
        public LessThanOrEqual() { }

        /// <summary>
        /// Left "a" and right "b" give "a &lt;= b". In VHDL the same symbol is also signal
        /// assignment, so this text reads as a comparison only where it is placed inside an
        /// expression.
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} <= {1}", left, right);
        }

    }
}
