namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// The type of an expression whose type is not resolved yet.
    /// </summary>
    public class UndefinedType : Type
    {
        public UndefinedType() : base(Types.Undefined, 0) { }
    }
}
