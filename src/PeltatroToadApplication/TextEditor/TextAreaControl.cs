using System.Windows.Forms;

namespace Peltatro.Toad.TextEditor
{
    /// <summary>
    /// Hosts the TextArea and moves its caret. Lines and columns count from 0.
    /// </summary>
    public class TextAreaControl : Panel
    {
        private readonly TextArea textArea;
        private readonly Caret caret;

        public TextAreaControl()
        {
            textArea = new TextArea();
            textArea.Dock = DockStyle.Fill;
            Controls.Add(textArea);
            caret = new Caret(textArea);
        }

        public TextArea TextArea
        {
            get { return textArea; }
        }

        public Caret Caret
        {
            get { return caret; }
        }

        public void ScrollToCaret()
        {
            textArea.ScrollToCaret();
        }

        /// <summary>
        /// Puts the caret at the given line and column, each kept inside the text, scrolls to it and
        /// gives the text area the keyboard, so the caret shows.
        /// </summary>
        public void JumpTo(int line, int column)
        {
            textArea.Select(textArea.OffsetOf(line, column), 0);
            textArea.ScrollToCaret();
            textArea.Focus();
        }
    }
}
