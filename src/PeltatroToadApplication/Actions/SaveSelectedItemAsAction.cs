/*
 * Saves the selected item under a new name. The action starts disabled; each selection change
 * enables it only when an item is selected and that item reports CanSave.
 */
using System;

namespace Peltatro.Toad.Application.Actions
{
    public class SaveSelectedItemAsAction : ActionBase
    {
        public SaveSelectedItemAsAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {
            Application.Instance.SelectedItem.SaveAs();
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Enabled = e.SelectedItem != null && e.SelectedItem.CanSave;
        }
    }
}
