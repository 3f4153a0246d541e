/*
 * Enabled only while the selected item is a TextFile. Execute opens GotoLineForm, bounded by the
 * editor's line count, and turns the 1-based answer into the 0-based index passed to GotoLine.
 */
using System;
using System.Windows.Forms;
using Peltatro.Toad.Application.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Asks for a line of the selected text file, counted from 1, and moves the caret there.
    /// </summary>
    public class GotoLineAction : ActionBase
    {
        public GotoLineAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {
            TextFile textFile = Application.Instance.SelectedItem as TextFile;
            if (textFile == null)
                return;

            // Max keeps the upper bound at least 1, so an editor that reports zero lines still
            // offers the range 1 to 1.
            GotoLineForm form = new GotoLineForm(System.Math.Max(1, textFile.TextEditor.TextAreaControl.TextArea.Lines.Length));
            if (form.ShowDialog() == DialogResult.OK)
                textFile.GotoLine(form.LineNumber - 1);
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Enabled = e.SelectedItem is TextFile;
        }
    }
}
