using System;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// The dialog creates the project when it is closed with OK.
    /// </summary>
    public class NewProjectAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            new NewProjectForm().ShowDialog();
        }
    }
}
