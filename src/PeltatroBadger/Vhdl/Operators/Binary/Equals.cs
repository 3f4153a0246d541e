using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    /// <summary>
    /// Represents the 'Equals' function when used in vhdl.
    /// </summary>
    public class Equals : BinaryFunction
    {
        /// <summary>
        /// Each entry maps a left operand type and a right operand type to a Boolean result, and
        /// mixed pairs such as Unsigned with Signed appear in both orders so operand order does not
        /// matter.
        /// </summary>
        private static BinaryTypeMap[] typeMaps = new BinaryTypeMap[]
        { 
            new BinaryTypeMap (Types.Types.Boolean, Types.Types.Boolean, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Character, Types.Types.Character, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Unsigned, Types.Types.Unsigned, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Unsigned, Types.Types.Signed, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Signed, Types.Types.Signed, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Unsigned, Types.Types.Integer, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Integer, Types.Types.Unsigned , Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Signed, Types.Types.Unsigned , Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Signed, Types.Types.Integer, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.Integer, Types.Types.Signed, Types.Types.Boolean, true),
            new BinaryTypeMap (Types.Types.StdLogic, Types.Types.StdLogic, Types.Types.Boolean, true),
        };


        /// <summary>
        /// The same table serves signed and unsigned contexts, because equality does not depend on
        /// signedness.
        /// </summary>
        public override BinaryTypeMap[] SignedTypeMaps { get { return typeMaps; } }
        public override BinaryTypeMap[] UnsignedTypeMaps { get { return typeMaps; } }


        /// <summary>
        /// Creates a new instance of 'Equals' function.
        /// </summary>
        public Equals()
            : base()
        {
        }


        /// <summary>
        /// Returns a string representation of the 'Equals' function.
        /// </summary>
        /// <param name="left">String representation of the left expression.</param>
        /// <param name="right">String representation of the right expression.</param>
        /// <returns>String representation of the 'Equals' function.</returns>
        public override string ToString(string left, string right, int width)
        {
            // The width is ignored, because VHDL equality gives a Boolean whatever the operand
            // widths are.
            return string.Format("{0} = {1}", left, right);
        }
    }
}
