/*
 * Saves the application's current project; it is enabled only while a project is open, through
 * ProjectActionBase.
 */
using System;

namespace Peltatro.Toad.Application.Actions
{
    public class SaveProjectAction : ProjectActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            Application.Instance.Project.Save();
        }
    }
}
