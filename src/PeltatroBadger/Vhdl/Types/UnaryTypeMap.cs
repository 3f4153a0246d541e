/*
 * Pairs an operand type with the type a unary operator yields for it, and prints the pair as
 * "(child) -> result".
 */
namespace Peltatro.Badger.Vhdl.Types
{
    public class UnaryTypeMap
    {
        public TypeId Child;
        public TypeId Result;

        public UnaryTypeMap(TypeId child, TypeId result)
        {
            this.Child = child;
            this.Result = result;
        }

        public override string ToString()
        {
            return string.Format("({0}) -> {1}", Child, Result);
        }
    }
}
