namespace Peltatro.Toad.TextEditor
{
    /// <summary>
    /// The insertion point of a TextArea.
    /// </summary>
    public class Caret
    {
        private readonly TextArea textArea;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        /// <summary>
        /// The caret's line, from 0. Setting it puts the caret at the start of that line.
        /// </summary>
        public int Line
        {
            get { return textArea.GetLineFromCharIndex(textArea.SelectionStart); }
            set { textArea.Select(textArea.OffsetOf(value, 0), 0); }
        }
    }
}
