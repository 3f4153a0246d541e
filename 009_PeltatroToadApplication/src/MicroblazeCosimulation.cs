using System;
using Peltatro.Gezel.Simulator.Reference;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// Runs a MicroBlaze program together with a GEZEL model. Only the members the stop action and
    /// the output pane use are here; the co-simulation itself is not written yet.
    /// </summary>
    public class MicroblazeCosimulation
    {
        public event EventHandler<SimulationEventArgs> SimulationStarted;
        public event EventHandler<SimulationEventArgs> SimulationDone;
        public event EventHandler<SimulationOutputReadyEventArgs> SimulationOutputReady;

        public void Stop()
        {
        }
    }
}
