using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Parses and verifies the selected Gezel file, for the error list and the model explorer. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class ParseAndVerifyGezelModelAction : ActionBase
    {
        public ParseAndVerifyGezelModelAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
