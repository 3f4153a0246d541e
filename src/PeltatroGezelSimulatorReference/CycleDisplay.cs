/*
 * Appends the cycle number, taken as the generation minus one, to the output buffer.
 */
using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    class CycleDisplay: AbstractDisplay
    {
        public override void Show(long g, StringBuilder buffer)
        {
            buffer.Append(g - 1);
        }
    }
}
