/*
 * A settings dialog with one check box for the parser-exception option. The box is loaded from
 * Settings.Default when the dialog is built, and written back only when the dialog closes with OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Toad.Application.Configuration;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Edits the user settings; OK saves them.
    /// </summary>
    public class SettingsDialogForm : DialogBaseForm
    {
        private readonly CheckBox doNotShowParserExceptionsCheckBox = new CheckBox();

        public SettingsDialogForm()
        {
            doNotShowParserExceptionsCheckBox.AutoSize = true;
            doNotShowParserExceptionsCheckBox.Location = new Point(27, 20);
            doNotShowParserExceptionsCheckBox.Text = "Do not show parser exceptions";
            // The setting is read once, in the constructor.
            doNotShowParserExceptionsCheckBox.Checked = Settings.Default.doNotShowParserExceptions;
            contentPanel.Controls.Add(doNotShowParserExceptionsCheckBox);
            dialogHeadingLabel.Text = "Settings";
            ClientSize = new Size(400, 200);
            Text = "Settings";
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // Save persists the user settings. On Cancel neither the setting in memory nor the
                // stored one changes.
                Settings.Default.doNotShowParserExceptions = doNotShowParserExceptionsCheckBox.Checked;
                Settings.Default.Save();
            }
            base.OnClosing(e);
        }
    }
}
