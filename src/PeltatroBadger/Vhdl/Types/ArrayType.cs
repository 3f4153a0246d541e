namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// A VHDL array type of Width elements of ElementType.
    /// </summary>
    public abstract class ArrayType : Type
    {
        /// <summary>
        /// Width of scalars and of array types whose width is left open.
        /// </summary>
        public const int UNDEFINED_WIDTH = -1;

        private Type elementType;

        protected ArrayType(TypeId typeId, int width, Type elementType)
            : base(typeId, width)
        {
            this.elementType = elementType;
        }

        public Type ElementType
        {
            get { return elementType; }
        }
    }
}
