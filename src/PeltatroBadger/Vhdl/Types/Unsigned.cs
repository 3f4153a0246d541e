namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// Unsigned is an array of std_logic elements of the given width.
    /// </summary>
    public class Unsigned : ArrayType
    {
        public Unsigned(int width) : base(Types.Unsigned, width, new StdLogic())
        {
        }
    }
}
