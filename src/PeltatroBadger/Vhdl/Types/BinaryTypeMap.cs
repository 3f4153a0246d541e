namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// Records that operands of types Left and Right yield a result of type Result. With
    /// IgnoreWidthDifference the operands keep their own widths instead of taking the result's.
    /// </summary>
    public class BinaryTypeMap
    {
        public TypeId Left;
        public TypeId Right;
        public TypeId Result;
        public bool IgnoreWidthDifference;

        public BinaryTypeMap(TypeId left, TypeId right, TypeId result)
            : this(left, right, result, false)
        {
        }

        public BinaryTypeMap(TypeId left, TypeId right, TypeId result, bool ignoreWidthDifference)
        {
            this.Left = left;
            this.Right = right;
            this.Result = result;
            this.IgnoreWidthDifference = ignoreWidthDifference;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}) -> {2}", Left, Right, Result);
        }
    }
}
