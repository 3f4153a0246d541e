/*
 * Holds one static instance each of the Not and Sub unary operators.
 */
using Peltatro.Badger.Vhdl.Operators.Unary;

namespace Peltatro.Badger.Vhdl.Operators
{
    public class UnaryOperators
    {
        public static UnaryFunction Not = new Not();
        public static UnaryFunction Sub = new Sub();
    }
}
