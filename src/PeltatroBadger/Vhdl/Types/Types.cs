/*
 * Lists the predefined VHDL type ids and builds type objects from them. Code elsewhere compares
 * types against these shared ids, and CreateType maps an id plus a width to a fresh instance.
 */
namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// The ids of the predefined VHDL types, and a factory for instances of them.
    /// </summary>
    public static class Types
    {
        public static readonly TypeId Undefined = new TypeId(0, "undefined");
        public static readonly TypeId StdLogic = new TypeId(1, "std_logic");
        public static readonly TypeId StdLogicVector = new TypeId(2, "std_logic_vector");
        public static readonly TypeId Signed = new TypeId(3, "signed");
        public static readonly TypeId Unsigned = new TypeId(4, "unsigned");
        public static readonly TypeId Integer = new TypeId(5, "integer");
        public static readonly TypeId Boolean = new TypeId(6, "boolean");
        public static readonly TypeId Character = new TypeId(7, "character");

        public static Type CreateType(TypeId id, int width)
        {
            return CreateType(id, width, false);
        }

        /// <summary>
        /// With ignoreWidth set, array types get ArrayType.UNDEFINED_WIDTH, for operators whose
        /// operands keep their own widths (comparisons, concatenation).
        /// </summary>
        public static Type CreateType(TypeId id, int width, bool ignoreWidth)
        {
            // Example: Unsigned with width 8 and ignoreWidth set gives Unsigned(UNDEFINED_WIDTH);
            // without the flag it gives Unsigned(8).
            int arrayWidth = ignoreWidth ? ArrayType.UNDEFINED_WIDTH : width;

            // Scalar types take no width, and each call returns a new instance.
            if (id == StdLogic) return new Vhdl.Types.StdLogic();
            if (id == StdLogicVector) return new Vhdl.Types.StdLogicVector(arrayWidth);
            if (id == Signed) return new Vhdl.Types.Signed(arrayWidth);
            if (id == Unsigned) return new Vhdl.Types.Unsigned(arrayWidth);
            // Integer ignores the flag and always receives the given width.
            if (id == Integer) return new Vhdl.Types.Integer(width);
            if (id == Boolean) return new Vhdl.Types.Boolean();
            if (id == Character) return new Vhdl.Types.Character();
            if (id == Undefined) return new UndefinedType();

            // Reached only by an id that is not one of the eight above.
            throw new VhdlModelException(string.Format("Cannot create an instance of type '{0}'", id));
        }
    }
}
