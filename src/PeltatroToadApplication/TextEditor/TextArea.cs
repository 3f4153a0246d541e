using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.TextEditor
{
    /// <summary>
    /// The text box the user types in.
    /// </summary>
    public class TextArea : RichTextBox
    {
        public TextArea()
        {
            AcceptsTab = true;
            WordWrap = false;
            HideSelection = false;
            Font = new Font(FontFamily.GenericMonospace, 10);
        }

        /// <summary>
        /// Inserts text at the caret, keeping any selection and the text after the caret, and
        /// leaves the caret after the inserted text.
        /// </summary>
        public void InsertString(string text)
        {
            SelectionLength = 0;
            SelectedText = text;
        }

        /// <summary>
        /// Index in Text of the given line and column, each kept inside the text.
        /// </summary>
        internal int OffsetOf(int line, int column)
        {
            string text = Text;
            int start = 0;
            for (int i = 0; i < line && text.IndexOf('\n', start) >= 0; i++)
                start = text.IndexOf('\n', start) + 1;
            int end = text.IndexOf('\n', start);
            if (end < 0)
                end = text.Length;
            else if (end > start && text[end - 1] == '\r')
                end--;
            return start + System.Math.Max(0, System.Math.Min(column, end - start));
        }
    }
}
