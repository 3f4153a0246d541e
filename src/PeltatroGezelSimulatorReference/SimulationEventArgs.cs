using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Raised when a simulation starts and when it is done.
    /// </summary>
    public class SimulationEventArgs : EventArgs
    {
    }
}
