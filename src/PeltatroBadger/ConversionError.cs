/*
 * Holds no data, and its constructor sets nothing.
 */
namespace Peltatro.Badger
{
    public class ConversionError
    {
        public ConversionError()
        {

        }
    }
}
