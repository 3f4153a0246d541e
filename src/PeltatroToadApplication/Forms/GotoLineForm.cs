/*
 * The NumericUpDown limits the entry to the range 1 to lineCount, clamping anything outside it,
 * and LineNumber returns the chosen value as an int.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Asks for a line number, from 1 to the number of lines.
    /// </summary>
    public class GotoLineForm : DialogBaseForm
    {
        private readonly NumericUpDown lineNumberUpDown = new NumericUpDown();

        public GotoLineForm(int lineCount)
        {
            AddField(string.Format("Line number (1 - {0}):", lineCount), new Point(27, 20), lineNumberUpDown, new Point(30, 40));
            lineNumberUpDown.Minimum = 1;
            lineNumberUpDown.Maximum = lineCount;
            dialogHeadingLabel.Text = "Goto Line";
            ClientSize = new Size(300, 220);
            Text = "Goto Line";
        }

        public int LineNumber
        {
            get { return (int)lineNumberUpDown.Value; }
        }
    }
}
