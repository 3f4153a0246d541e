using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Peltatro.Toad.TextEditor.Document
{
    /// <summary>
    /// Colours the keywords of one language; with no keywords it leaves the text as it is.
    /// </summary>
    public class HighlightingStrategy
    {
        private static readonly Color keywordColor = Color.Blue;
        private readonly Regex keywords;

        /// <param name="keywords">Keywords separated by spaces, or null.</param>
        internal HighlightingStrategy(string keywords, RegexOptions options)
        {
            if (keywords != null)
                this.keywords = new Regex(@"(?<![\w$])(" + Regex.Escape(keywords).Replace(@"\ ", "|") + @")(?!\w)", options);
        }

        /// <summary>
        /// Recolours the whole lines that hold the text from start to end, and puts the selection back.
        /// </summary>
        internal void Highlight(RichTextBox textBox, int start, int end)
        {
            if (keywords == null)
                return;

            string text = textBox.Text;
            start = start == 0 ? 0 : text.LastIndexOf('\n', start - 1) + 1;
            end = text.IndexOf('\n', end);
            if (end < 0)
                end = text.Length;

            int selectionStart = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;
            textBox.Select(start, end - start);
            textBox.SelectionColor = textBox.ForeColor;
            foreach (Match match in keywords.Matches(text.Substring(start, end - start)))
            {
                textBox.Select(start + match.Index, match.Length);
                textBox.SelectionColor = keywordColor;
            }
            textBox.Select(selectionStart, selectionLength);
        }
    }
}
