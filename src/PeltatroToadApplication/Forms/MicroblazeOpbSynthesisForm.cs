/*
 * A dialog that gathers the settings for building an OPB slave core: the output folder, core name,
 * version numbers and revision letter, plus one ip block and one datapath chosen from lists the
 * caller supplies. The caller fills the two drop-down lists through the IpBlocks and Datapaths
 * setters before showing the dialog, then reads the Selected and version properties after OK.
 * OnClosing refuses OK until both lists have a selection, and addRow lays out each label and
 * control on a 30-pixel grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// The choices for synthesizing a model as an OPB slave core: the folder the core goes to, its
    /// name and version, the model's opbipifslave ip block and the datapath behind it.
    /// </summary>
    public class MicroblazeOpbSynthesisForm : DialogBaseForm
    {
        private readonly TextBox directoryTextBox = new TextBox();
        private readonly TextBox ipifNameTextBox = new TextBox();
        private readonly ComboBox ipBlockComboBox = new ComboBox();
        private readonly ComboBox datapathComboBox = new ComboBox();
        private readonly NumericUpDown majorVersionUpDown = new NumericUpDown();
        private readonly NumericUpDown minorVersionUpDown = new NumericUpDown();
        private readonly TextBox revisionTextBox = new TextBox();

        public MicroblazeOpbSynthesisForm()
        {
            addRow(0, "Directory:", directoryTextBox);
            addRow(1, "Core name:", ipifNameTextBox);
            addRow(2, "IP block:", ipBlockComboBox);
            addRow(3, "Datapath:", datapathComboBox);
            addRow(4, "Major version:", majorVersionUpDown);
            addRow(5, "Minor version:", minorVersionUpDown);
            addRow(6, "Revision:", revisionTextBox);
            directoryTextBox.Width = ipifNameTextBox.Width = ipBlockComboBox.Width = datapathComboBox.Width = 300;
            // DropDownList stops the user from typing a name, so SelectedItem is one of the
            // supplied strings or null.
            ipBlockComboBox.DropDownStyle = datapathComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The defaults give version 1.0 with revision a, and the minor version is limited to
            // the range 0 to 99.
            majorVersionUpDown.Value = 1;
            minorVersionUpDown.Maximum = 99;
            revisionTextBox.Text = "a";
            dialogHeadingLabel.Text = "Synthesize as OPB Slave";
            ClientSize = new Size(460, 390);
            Text = "Synthesize as OPB Slave";
        }

        public string Directory
        {
            get { return directoryTextBox.Text; }
            set { directoryTextBox.Text = value; }
        }

        public List<string> Datapaths
        {
            // Setting replaces the whole list and selects its first entry, so the list passed in
            // must not be null.
            set { fill(datapathComboBox, value); }
        }

        public List<string> IpBlocks
        {
            set { fill(ipBlockComboBox, value); }
        }

        public string IpifName
        {
            get { return ipifNameTextBox.Text; }
            set { ipifNameTextBox.Text = value; }
        }

        public string SelectedIpBlock
        {
            get { return ipBlockComboBox.SelectedItem as string; }
        }

        public string SelectedDatapath
        {
            get { return datapathComboBox.SelectedItem as string; }
        }

        public int MajorVersion
        {
            // NumericUpDown holds a decimal, and the cast truncates it to an int.
            get { return (int)majorVersionUpDown.Value; }
        }

        public int MinorVersion
        {
            get { return (int)minorVersionUpDown.Value; }
        }

        public string Revision
        {
            // Returned as typed; nothing limits it to a single letter.
            get { return revisionTextBox.Text; }
        }

        /// <summary>
        /// OK needs an ip block and a datapath, since the core is built from both.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only OK is checked, so Cancel or the close box always closes the dialog. Cancelling
            // the event keeps the dialog open with its entries, so the user can choose and press
            // OK again.
            if (DialogResult == DialogResult.OK && (SelectedIpBlock == null || SelectedDatapath == null))
            {
                MessageBox.Show("Choose an ip block and a datapath", "Error");
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void addRow(int row, string text, Control control)
        {
            // Row n puts the label at y = 23 + 30n and the control at y = 20 + 30n, starting at x
            // 130. For row 2 that is 83 and 80.
            AddField(text, new Point(27, 23 + row * 30), control, new Point(130, 20 + row * 30));
        }

        private static void fill(ComboBox comboBox, List<string> names)
        {
            // Clearing first lets the setter be called again without duplicating entries. With an
            // empty list nothing is selected, SelectedItem stays null, and OnClosing then refuses
            // OK.
            comboBox.Items.Clear();
            comboBox.Items.AddRange(names.ToArray());
            if (names.Count > 0)
                comboBox.SelectedIndex = 0;
        }
    }
}
