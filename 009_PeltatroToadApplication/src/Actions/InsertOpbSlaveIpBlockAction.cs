using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts an OPB slave ip block into the selected Gezel file. Only registered and bound so far: it does nothing yet and stays disabled.
    /// </summary>
    public class InsertOpbSlaveIpBlockAction : ActionBase
    {
        public InsertOpbSlaveIpBlockAction()
        {
            Enabled = false;
        }

        public override void Execute(object sender, EventArgs e)
        {
        }
    }
}
