/*
 * Defines the VHDL ">=" comparison for binary expressions. Its type maps list the operand pairs it
 * accepts, each giving a boolean result, and it renders as bare "left >= right" text that the
 * enclosing binary expression parenthesises.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class GreaterThanOrEqual : BinaryFunction
    {
        /// <summary>
        /// Every map sets IgnoreWidthDifference, so operands keep their own widths rather than
        /// taking the one-bit boolean result's width. Mixed pairs appear in both orders, e.g.
        /// (unsigned, signed) and (signed, unsigned).
        /// </summary>
        private static BinaryTypeMap[] typeMaps = 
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
            // Both properties return one shared array, so a signed GezelType accepts exactly the
            // same operands as an unsigned one.
            get { return typeMaps; }
        }

        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get { return typeMaps; }
        }

        public GreaterThanOrEqual()
        { }

        /// <summary>
        /// BinaryExpression.ToString adds the parentheses, e.g. "(a &gt;= b)".
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} >= {1}", left, right);
        }
    }
}
