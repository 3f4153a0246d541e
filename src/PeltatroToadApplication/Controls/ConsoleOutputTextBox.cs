using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Controls
{
    /// <summary>
    /// Read-only text of a console; appended text scrolls it to the end.
    /// </summary>
    public class ConsoleOutputTextBox : TextBox
    {
        public ConsoleOutputTextBox()
        {
            Multiline = true;
            ReadOnly = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 9);
        }

        public void Append(char c)
        {
            AppendText(c.ToString());
        }
    }
}
