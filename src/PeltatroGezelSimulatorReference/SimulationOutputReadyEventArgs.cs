using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Carries the output written since the previous event.
    /// </summary>
    public class SimulationOutputReadyEventArgs : EventArgs
    {
        public string Text { get; private set; }

        public SimulationOutputReadyEventArgs(string text)
        {
            Text = text;
        }
    }
}
