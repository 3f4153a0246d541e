using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Parses and verifies the selected Gezel file, for the error list and the model explorer,
    /// and shows the error list. Enabled while a Gezel file is selected.
    /// </summary>
    public class ParseAndVerifyGezelModelAction : ActionBase
    {
        public ParseAndVerifyGezelModelAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {
            GezelTextFile gtf = Application.Instance.SelectedItem as GezelTextFile;
            if (gtf == null)
                return;
            Application.Instance.GezelModelAnalysis.Analyze(gtf);
            Application.Instance.MainForm.LayoutControl.ContainerPanel.SetCurrentPage("ErrorList");
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Enabled = e.SelectedItem is GezelTextFile;
        }
    }
}
