namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// Identifies a kind of VHDL type by number; the name is the VHDL type mark. Two ids are equal
    /// when their numbers are equal. Numbers from 10000 up are taken by user-defined types.
    /// </summary>
    public class TypeId
    {
        private int id;
        private string name;

        public TypeId(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public override bool Equals(object obj)
        {
            TypeId other = obj as TypeId;
            return (object)other != null && other.id == id;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static bool operator ==(TypeId a, TypeId b)
        {
            return object.Equals(a, b);
        }

        public static bool operator !=(TypeId a, TypeId b)
        {
            return !object.Equals(a, b);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
