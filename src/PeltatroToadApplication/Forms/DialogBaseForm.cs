/*
 * Builds the shared dialog frame in the base constructor, which runs before any derived
 * constructor. A derived dialog can therefore fill contentPanel through AddField, set
 * dialogHeadingLabel.Text and resize the form. OK and Cancel close the dialog with their
 * DialogResult, and AcceptButton and CancelButton tie them to Enter and Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Toad.Application.Controls;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// A dialog with a heading at the top, the derived form's controls in contentPanel, and OK and
    /// Cancel at the bottom. The derived InitializeComponent sizes the panels and sets the heading.
    /// </summary>
    public class DialogBaseForm : Form
    {
        /// <summary>
        /// These are protected so derived forms can add controls and set the heading text.
        /// </summary>
        protected Panel contentPanel;
        protected CustomBorderPanel headerPanel;
        protected Label dialogHeadingLabel;

        public DialogBaseForm()
        {
            contentPanel = new Panel();
            contentPanel.Dock = DockStyle.Fill;

            dialogHeadingLabel = new Label();
            dialogHeadingLabel.AutoSize = true;
            dialogHeadingLabel.Font = new Font(Font.FontFamily, 15.75F, FontStyle.Bold);
            dialogHeadingLabel.Location = new Point(24, 28);
            headerPanel = new CustomBorderPanel();
            headerPanel.BackColor = Color.White;
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Height = 82;
            headerPanel.Controls.Add(dialogHeadingLabel);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CustomBorderPanel buttonPanel = new CustomBorderPanel();
            buttonPanel.BorderSide = Border3DSide.Top;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 57;
            // The buttons are placed from the panel's width at creation and anchored right, so
            // they keep that distance from the right edge when the form is resized. At a width of
            // 200, for example, OK sits at x 26 and Cancel at x 107.
            okButton.Location = new Point(buttonPanel.Width - 174, 17);
            cancelButton.Location = new Point(buttonPanel.Width - 93, 17);
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);

            // Controls added later dock first, so the header and the button panel claim the top
            // and bottom, and the Fill content panel, added first, takes the space between them.
            Controls.Add(contentPanel);
            Controls.Add(headerPanel);
            Controls.Add(buttonPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // A fixed border with no maximize, minimize or taskbar button keeps it a plain dialog,
            // centred on its parent.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Puts a label and the control it names into the content panel.
        /// </summary>
        protected void AddField(string text, Point labelLocation, Control control, Point controlLocation)
        {
            // AutoSize fits the label to its text; both positions are relative to contentPanel,
            // not the form.
            Label label = new Label();
            label.AutoSize = true;
            label.Location = labelLocation;
            label.Text = text;
            control.Location = controlLocation;
            contentPanel.Controls.Add(label);
            contentPanel.Controls.Add(control);
        }
    }
}
