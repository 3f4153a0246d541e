using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Asks for the ELF file of the MicroBlaze program that the co-simulation runs.
    /// </summary>
    public class MicroblazeCosimulationSetupForm : DialogBaseForm
    {
        private readonly TextBox elfFileTextBox = new TextBox();

        public MicroblazeCosimulationSetupForm()
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(27, 20);
            label.Text = "MicroBlaze program (ELF file):";
            elfFileTextBox.Location = new Point(30, 40);
            elfFileTextBox.Width = 330;
            Button browseButton = new Button();
            browseButton.Location = new Point(370, 38);
            browseButton.Text = "Browse...";
            browseButton.Click += new EventHandler(browseButton_Click);
            contentPanel.Controls.Add(label);
            contentPanel.Controls.Add(elfFileTextBox);
            contentPanel.Controls.Add(browseButton);
            dialogHeadingLabel.Text = "Setup Co-simulation";
            ClientSize = new Size(480, 220);
            Text = "Setup Co-simulation";
        }

        public string ElfFileName
        {
            get { return elfFileTextBox.Text; }
            set { elfFileTextBox.Text = value; }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "ELF files (*.elf)|*.elf|All files (*.*)|*.*";
            dialog.FileName = elfFileTextBox.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                elfFileTextBox.Text = dialog.FileName;
        }
    }
}
