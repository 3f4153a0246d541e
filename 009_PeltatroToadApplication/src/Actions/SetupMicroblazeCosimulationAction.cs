using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Chooses the program and the model of the MicroBlaze co-simulation. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class SetupMicroblazeCosimulationAction : ActionBase
    {
        public SetupMicroblazeCosimulationAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
