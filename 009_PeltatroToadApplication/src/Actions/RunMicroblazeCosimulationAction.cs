using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Runs the MicroBlaze co-simulation that was set up. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class RunMicroblazeCosimulationAction : ActionBase
    {
        public RunMicroblazeCosimulationAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
