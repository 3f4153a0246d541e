namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// The VHDL boolean, the type of conditions.
    /// </summary>
    public class Boolean : Type
    {
        public Boolean() : base(Types.Boolean, 1) { }
    }
}
