/*
 * Shows a fixed version-history text in a read-only, vertically scrolling text box that fills a
 * 560 by 300 client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Shows Toad's version history.
    /// </summary>
    public class ChangeLogForm : Form
    {
        /// <summary>
        /// Lines end with \r\n because a multiline TextBox breaks lines only at CR LF pairs. Each
        /// release starts with its number, and its features follow as lines beginning with a dash.
        /// </summary>
        private const string changeLog =
            "Toad version history\r\n" +
            "\r\n" +
            "1.0\r\n" +
            "- Editors for GEZEL models (.fdl), VHDL (.vhd) and text files, with keyword colouring.\r\n" +
            "- Projects (.xprj) that group files, shown in the project explorer; recent files.\r\n" +
            "- Goto line, and skeletons of a datapath with an FSM, hardwired or sequencer controller.\r\n" +
            "- Parsing and verification, with the error list and the model explorer.\r\n" +
            "- Simulation of GEZEL models with the reference simulator.\r\n" +
            "- Conversion to VHDL, and synthesis as an OPB slave core.\r\n" +
            "- Co-simulation of a MicroBlaze program with a GEZEL model.\r\n";

        public ChangeLogForm()
        {
            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            textBox.Text = changeLog;
            Controls.Add(textBox);
            ClientSize = new Size(560, 300);
            Text = "Version History";
        }
    }
}
