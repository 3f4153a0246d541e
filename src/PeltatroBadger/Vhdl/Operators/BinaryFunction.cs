using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators
{
    /// <summary>
    /// A VHDL binary operator: the operand and result types it accepts, and its text. A binary
    /// expression reads SignedTypeMaps when its GezelType is signed, else UnsignedTypeMaps.
    /// </summary>
    public abstract class BinaryFunction
    {
        public abstract BinaryTypeMap[] SignedTypeMaps { get; }

        public abstract BinaryTypeMap[] UnsignedTypeMaps { get; }

        /// <summary>
        /// The operator applied to the operand texts; width is the width of the result.
        /// </summary>
        public abstract string ToString(string left, string right, int width);
    }
}
