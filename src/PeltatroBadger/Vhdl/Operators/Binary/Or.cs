/*
 * Models the VHDL or operator. Both vector and single-bit operands yield their own type, and
 * booleans yield a boolean. One extra mapping lets two vectors yield a boolean and passes a true
 * flag that no other mapping of this operator passes.
 */
using System;
using Peltatro.Badger.Vhdl.Types;
using TypeConstants = Peltatro.Badger.Vhdl.Types.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
    public class Or : BinaryFunction
    {
        /// <summary>
        /// One table serves signed and unsigned operands alike, since or works bit by bit and
        /// ignores signedness.
        /// </summary>
        private static BinaryTypeMap[] typeMaps = {
            new BinaryTypeMap(TypeConstants.StdLogicVector, TypeConstants.StdLogicVector, TypeConstants.StdLogicVector),
            new BinaryTypeMap(TypeConstants.StdLogicVector, TypeConstants.StdLogicVector, TypeConstants.Boolean, true),
            new BinaryTypeMap(TypeConstants.StdLogic, TypeConstants.StdLogic, TypeConstants.StdLogic),
            new BinaryTypeMap(TypeConstants.Boolean, TypeConstants.Boolean, TypeConstants.Boolean),
        };
        public override BinaryTypeMap[] SignedTypeMaps
        {
            get { return typeMaps; }
        }

        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get { return typeMaps; }
        }

        public Or()
        {
        }

        /// <summary>
        /// The width is ignored, so operands a and b always give "a or b".
        /// </summary>
        public override string ToString(string left, string right, int width)
        {
            return string.Format("{0} or {1}", left, right);
        }
    }
}
