using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Edits the options of the conversion to VHDL. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class ShowSynthesisOptionsAction : ActionBase
    {
        public ShowSynthesisOptionsAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
