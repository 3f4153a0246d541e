using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts text at the caret of the selected Gezel file; enabled only while one is selected.
    /// </summary>
    public abstract class InsertGezelTextAction : ActionBase
    {
        protected InsertGezelTextAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        protected void Insert(string text)
        {
            GezelTextFile gezelFile = Application.Instance.SelectedItem as GezelTextFile;
            if (gezelFile != null)
                gezelFile.TextEditor.TextAreaControl.TextArea.InsertString(text);
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Enabled = e.SelectedItem is GezelTextFile;
        }
    }
}
