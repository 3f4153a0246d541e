namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// Base of all VHDL types. Two types are equal when they have the same TypeId and width;
    /// comparing a type with a TypeId (t == Types.StdLogicVector) matches any width.
    /// </summary>
    public abstract class Type
    {
        private TypeId typeId;
        private int width;

        protected Type(TypeId typeId, int width)
        {
            this.typeId = typeId;
            this.width = width;
        }

        public TypeId TypeId
        {
            get { return typeId; }
        }

        public int Width
        {
            get { return width; }
        }

        public bool Compare(Type other)
        {
            return Equals(other);
        }

        public override bool Equals(object obj)
        {
            Type other = obj as Type;
            return (object)other != null && other.typeId == typeId && other.width == width;
        }

        public override int GetHashCode()
        {
            return typeId.GetHashCode() * 31 + width;
        }

        public static bool operator ==(Type a, Type b)
        {
            return object.Equals(a, b);
        }

        public static bool operator !=(Type a, Type b)
        {
            return !object.Equals(a, b);
        }

        public static bool operator ==(Type type, TypeId id)
        {
            return (object)type != null && type.typeId == id;
        }

        public static bool operator !=(Type type, TypeId id)
        {
            return !(type == id);
        }

        /// <summary>
        /// The VHDL type mark, e.g. "std_logic" or "unsigned".
        /// </summary>
        public override string ToString()
        {
            return typeId.ToString();
        }
    }
}
