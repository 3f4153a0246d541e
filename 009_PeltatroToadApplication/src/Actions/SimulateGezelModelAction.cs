using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Simulates the selected Gezel file for the cycles set in the simulation tool strip. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class SimulateGezelModelAction : ActionBase
    {
        public SimulateGezelModelAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
