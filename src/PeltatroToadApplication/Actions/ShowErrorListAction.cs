/*
 * Switches the layout's container panel to the page named "ErrorList". It also keeps the action's
 * Checked state in step with whichever page is current, updating it on every page change.
 */
using System;
using Peltatro.Toad.Application.Controls;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Shows the error list page
    /// </summary>
    public class ShowErrorListAction : ActionBase
    {
        public ShowErrorListAction()
            : base()
        {
            
            Application.Instance.MainForm.LayoutControl.ContainerPanel.CurrentPageChanged += new EventHandler<EventArgs>(ContainerPanel_CurrentPageChanged);
        }

        #region Event handling

        override public void Execute(object sender, System.EventArgs e)
        {
            Application.Instance.MainForm.LayoutControl.ContainerPanel.SetCurrentPage("ErrorList");        
        }


        private void ContainerPanel_CurrentPageChanged(object sender, EventArgs e)
        {
            // Checked follows the page shown even when another control or action changed the page,
            // not only this action.
            Checked = Application.Instance.MainForm.LayoutControl.ContainerPanel.GetCurrentPage() == "ErrorList";
        }

        #endregion
    }
}
