/*
 * Supplies the concatenation operator to type resolution and to VHDL printing. Both signedness
 * lookups return one static table of operand-to-result maps, and printing joins the two operand
 * strings with an ampersand.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class Concatenation : BinaryFunction
    {
        public override BinaryTypeMap[] SignedTypeMaps
        {
            get { return typeMaps; }
        }

        /// <summary>
        /// Returns the same array instance as SignedTypeMaps, so any change to that table affects
        /// both lookups.
        /// </summary>
        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get { return typeMaps; }
        }

        /// <summary>
        /// Any mix of std_logic and std_logic_vector operands concatenates into a std_logic_vector,
        /// whatever the signedness. The operands keep their own widths; the result is as wide as
        /// both together.
        /// </summary>
        private static BinaryTypeMap[] typeMaps = new BinaryTypeMap[]
        { 
            new BinaryTypeMap(
                Types.Types.StdLogicVector,
                Types.Types.StdLogicVector,
                Types.Types.StdLogicVector,
                true
                ),
            new BinaryTypeMap(
                Types.Types.StdLogic,
                Types.Types.StdLogicVector,
                Types.Types.StdLogicVector,
                true
                ),
            new BinaryTypeMap(
                Types.Types.StdLogicVector,
                Types.Types.StdLogic,
                Types.Types.StdLogicVector,
                true
                ),
            new BinaryTypeMap(
                Types.Types.StdLogic,
                Types.Types.StdLogic,
                Types.Types.StdLogicVector,
                true
                )            
        };

        public Concatenation() { }

        /// <summary>
        /// Width is ignored. Operands a and b print as a &amp; b with no parentheses, so an operand
        /// that needs grouping must arrive already bracketed.
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return String.Format("{0} & {1}", left, right);
        }
    }
}
