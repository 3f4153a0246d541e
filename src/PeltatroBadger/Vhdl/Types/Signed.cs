/*
 * Signed array type of the given width, built over a new StdLogic type.
 */
namespace Peltatro.Badger.Vhdl.Types
{
    public class Signed : ArrayType
    {

        public Signed(int width) : base(Types.Signed, width, new StdLogic())
        {
        }
    }
}
