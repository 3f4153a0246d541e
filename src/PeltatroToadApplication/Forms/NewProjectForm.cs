/*
 * Collects a project name and location folder. When the dialog closes with OK, it validates them
 * and creates the project file. Closing is cancelled if the location folder is missing, or if the
 * user declines to overwrite an existing project file. Otherwise it creates the project subfolder
 * when absent, and Project.CreateProject writes the file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Peltatro.Toad.Application.Controls;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Forms
{
    public partial class NewProjectForm : DialogBaseForm
    {
        public NewProjectForm()
        {
            InitializeComponent();
            // Preselects the designer's single template item at index 0.
            this.projectTemplateListView.SelectedIndices.Add(0);
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                this.locationTextBox.Text = folderBrowser.SelectedPath;
            }
        }

        private string getProjectDirectoryString()
        {
            // Joins the parts with a literal "//"; for example, location C:\Work and name Alu give
            // C:\Work//Alu.
            return locationTextBox.Text + "//" + nameTextBox.Text;
        }
        private string getFilePath()
        {
            // The project file sits in the project folder and bears the same name, as in
            // C:\Work//Alu//Alu.xprj.
            return getProjectDirectoryString() + "//" + nameTextBox.Text + ".xprj";
        }

        /// <summary>
        /// Runs on every close, but only an OK result is validated; setting e.Cancel keeps the
        /// dialog open so the user can correct the input.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                if (!Directory.Exists(locationTextBox.Text))
                {
                    MessageBox.Show("Location folder does not exist", "Warning");
                    e.Cancel = true;
                    return;
                }

                if (File.Exists(getFilePath()))
                {
                    DialogResult res = MessageBox.Show("File already exists, continue?", "Warning", MessageBoxButtons.YesNo);
                    // Only an explicit No cancels; Yes goes on to CreateProject with the existing
                    // path.
                    if (res == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if(!Directory.Exists(getProjectDirectoryString()))
                    Directory.CreateDirectory(getProjectDirectoryString());

                Project.CreateProject(getFilePath(), nameTextBox.Text);
               
            }
        }
    }
}
