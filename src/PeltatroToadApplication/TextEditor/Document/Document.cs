using System;

namespace Peltatro.Toad.TextEditor.Document
{
    /// <summary>
    /// The text of a TextArea. Every change to it, typed or set, recolours the changed lines and
    /// raises DocumentChanged.
    /// </summary>
    public class Document
    {
        private readonly TextArea textArea;
        private HighlightingStrategy highlighter = HighlighterFactory.CreateHighlightingStrategyForFile("");
        private string previousText = "";

        public event DocumentEventHandler DocumentChanged;

        internal Document(TextArea textArea)
        {
            this.textArea = textArea;
            textArea.TextChanged += new EventHandler(TextArea_TextChanged);
        }

        public string TextContent
        {
            get { return textArea.Text; }
            set { textArea.Text = value; }
        }

        public HighlightingStrategy Highlighter
        {
            set
            {
                highlighter = value;
                highlighter.Highlight(textArea, 0, textArea.TextLength);
            }
        }

        private void TextArea_TextChanged(object sender, EventArgs e)
        {
            // The changed part is what lies between the prefix and the suffix the text shares with
            // its previous version.
            string text = textArea.Text;
            int start = 0;
            while (start < text.Length && start < previousText.Length && text[start] == previousText[start])
                start++;
            int end = text.Length;
            int previousEnd = previousText.Length;
            while (end > start && previousEnd > start && text[end - 1] == previousText[previousEnd - 1])
            {
                end--;
                previousEnd--;
            }
            previousText = text;
            highlighter.Highlight(textArea, start, end);

            if (DocumentChanged != null)
                DocumentChanged(this, new DocumentEventArgs());
        }
    }
}
