/*
 * Starts disabled and follows the static Project events: creating or opening a project enables the
 * action, and closing disables it. Derived actions supply only Execute.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// An action on the open project, enabled while one is open.
    /// </summary>
    public abstract class ProjectActionBase : ActionBase
    {
        protected ProjectActionBase()
        {
            Enabled = false;
            // A newly created project counts as open, so it shares the opened handler.
            Project.ProjectCreated += new EventHandler<EventArgs>(Project_ProjectOpened);
            Project.ProjectOpened += new EventHandler<EventArgs>(Project_ProjectOpened);
            Project.ProjectClosed += new EventHandler<EventArgs>(Project_ProjectClosed);
        }

        private void Project_ProjectOpened(object sender, EventArgs e)
        {
            Enabled = true;
        }

        private void Project_ProjectClosed(object sender, EventArgs e)
        {
            Enabled = false;
        }
    }
}
