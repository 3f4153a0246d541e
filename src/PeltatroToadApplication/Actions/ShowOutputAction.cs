/*
 * Selects the output page by name in the container panel. The action stays Checked exactly while
 * that page is current, updated on every CurrentPageChanged.
 */
using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Shows the simulation output page.
    /// </summary>
    public class ShowOutputAction : ActionBase
    {
        /// <summary>
        /// Execute and the Checked test both use this same name, so they agree on which page is the
        /// output page.
        /// </summary>
        private const string pageName = "Gezel Simulation Output";

        public ShowOutputAction()
        {
            Application.Instance.MainForm.LayoutControl.ContainerPanel.CurrentPageChanged += new EventHandler<EventArgs>(ContainerPanel_CurrentPageChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {
            Application.Instance.MainForm.LayoutControl.ContainerPanel.SetCurrentPage(pageName);
        }

        private void ContainerPanel_CurrentPageChanged(object sender, EventArgs e)
        {
            Checked = Application.Instance.MainForm.LayoutControl.ContainerPanel.GetCurrentPage() == pageName;
        }
    }
}
