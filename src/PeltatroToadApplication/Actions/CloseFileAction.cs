/*
 * Closes the selected open item; the action starts disabled and follows SelectedItemChanged, being
 * enabled whenever any item is selected.
 */
using System;

namespace Peltatro.Toad.Application.Actions
{
    public class CloseFileAction : ActionBase
    {
        public CloseFileAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {
            Application.Instance.SelectedItem.Close();
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Enabled = e.SelectedItem != null;
        }
    }
}
