using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Runs the selected Gezel file's simulation again from cycle 0. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class RestartSimulationAction : ActionBase
    {
        public RestartSimulationAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
