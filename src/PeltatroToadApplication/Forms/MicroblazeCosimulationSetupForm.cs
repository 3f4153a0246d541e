/*
 * A dialog that collects the ELF file path and the disassembly choice for the co-simulation, and
 * exposes both as read-write properties that read and write the controls directly. The caller
 * presets ElfFileName and ShowDisassembly, shows the dialog and reads them back afterwards. The
 * Browse button writes into the same text box, so a file picked there shows up in ElfFileName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Asks for the ELF file of the MicroBlaze program that the co-simulation runs, and whether its
    /// disassembly is shown when it is loaded.
    /// </summary>
    public class MicroblazeCosimulationSetupForm : DialogBaseForm
    {
        private readonly TextBox elfFileTextBox = new TextBox();
        private readonly CheckBox disassemblyCheckBox = new CheckBox();

        public MicroblazeCosimulationSetupForm()
        {
            // AddField from DialogBaseForm places the label and text box. The browse button and
            // check box are added to contentPanel by hand, beside and below the text box row at y
            // 40.
            AddField("MicroBlaze program (ELF file):", new Point(27, 20), elfFileTextBox, new Point(30, 40));
            elfFileTextBox.Width = 330;
            Button browseButton = new Button();
            browseButton.Location = new Point(370, 38);
            browseButton.Text = "Browse...";
            browseButton.Click += new EventHandler(browseButton_Click);
            disassemblyCheckBox.AutoSize = true;
            disassemblyCheckBox.Location = new Point(30, 72);
            disassemblyCheckBox.Text = "Show the disassembly of the program when it is loaded";
            contentPanel.Controls.Add(disassemblyCheckBox);
            contentPanel.Controls.Add(browseButton);
            dialogHeadingLabel.Text = "Setup Co-simulation";
            ClientSize = new Size(480, 250);
            Text = "Setup Co-simulation";
        }

        public string ElfFileName
        {
            // The value is read live from the text box, so it is whatever was typed, with no check
            // that the file exists.
            get { return elfFileTextBox.Text; }
            set { elfFileTextBox.Text = value; }
        }

        public bool ShowDisassembly
        {
            get { return disassemblyCheckBox.Checked; }
            set { disassemblyCheckBox.Checked = value; }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "ELF files (*.elf)|*.elf|All files (*.*)|*.*";
            // Seeding FileName with the current text opens the picker on the file already chosen;
            // on cancel the text box keeps its value.
            dialog.FileName = elfFileTextBox.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                elfFileTextBox.Text = dialog.FileName;
        }
    }
}
