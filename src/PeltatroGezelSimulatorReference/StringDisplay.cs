/*
 * Display item that appends its fixed text to the buffer, ignoring the generation passed to Show.
 */
using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    class StringDisplay: AbstractDisplay
    {
        private readonly string s;

        public StringDisplay(string str)
        {
            s = str;
        }

        public override void Show(long g, StringBuilder buffer)
        {
            buffer.Append(s);
        }
    }
}
