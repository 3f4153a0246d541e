using System;
using System.IO;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Opens a file of any type; its extension picks the item: .fdl a GEZEL model, .vhd a VHDL
    /// file, anything else a text file.
    /// </summary>
    public class OpenFileAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            dialog.Filter = "Gezel Files (*.fdl)|*.fdl|Vhdl Files (*.vhd)|*.vhd|Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            dialog.FilterIndex = 4;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string extension = Path.GetExtension(dialog.FileName).ToLowerInvariant();
                string fileType = extension == ".fdl" ? "Gezel" : extension == ".vhd" ? "Vhdl" : "text";
                new RecentFile(dialog.FileName, fileType).Open();
            }
        }
    }
}
