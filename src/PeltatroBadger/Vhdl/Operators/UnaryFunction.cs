using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators
{
    /// <summary>
    /// A VHDL unary operator or type conversion: the operand and result types it accepts, and its
    /// text.
    /// </summary>
    public abstract class UnaryFunction
    {
        public abstract UnaryTypeMap[] TypeMap { get; }

        public abstract string ToString(string expression);
    }
}
