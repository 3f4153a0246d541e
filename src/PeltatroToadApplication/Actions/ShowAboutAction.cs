/*
 * Shows the About message box with Toad's name and role; nothing else changes.
 */
using System;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Actions
{
    public class ShowAboutAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            MessageBox.Show("Toad 1.0\nThe GEZEL IDE of the Peltatro tool suite.", "About Toad");
        }
    }
}
