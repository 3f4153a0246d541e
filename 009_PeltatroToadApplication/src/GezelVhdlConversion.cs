using Peltatro.Gezel.Model;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// Converts the selected GEZEL file's model to VHDL. Only the member the convert action calls
    /// is here; the conversion itself is not written yet.
    /// </summary>
    public class GezelVhdlConversion
    {
        public void ConvertCurrentItem(Model model)
        {
        }
    }
}
