using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Shows a signal's value: it is evaluated for the generation first, then printed in the
    /// base set for this item.
    /// </summary>
    class SignalDisplay : AbstractDisplay
    {
        private readonly AbstractSignal signal;

        public SignalDisplay(AbstractSignal signal)
        {
            this.signal = signal;
        }

        public override void Show(long g, StringBuilder buffer)
        {
            signal.Evaluate(null, g);
            signal.Show(buffer);
        }

        public override void SetBase(int @base)
        {
            signal.SetBase(@base);
        }
    }
}
