using Peltatro.Gezel.Simulator.Reference;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Simulates the selected Gezel file again from cycle 0, ending the run that is going; the
    /// output page is cleared when the new run starts. Enabled while a Gezel file is selected.
    /// </summary>
    public class RestartSimulationAction : SimulateGezelModelAction
    {
        protected override bool IsEnabledFor(Simulation simulation)
        {
            return true;
        }
    }
}
