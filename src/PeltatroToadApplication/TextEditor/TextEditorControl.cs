using System;
using System.Windows.Forms;

namespace Peltatro.Toad.TextEditor
{
    /// <summary>
    /// Editor of one text file: a TextAreaControl filling the control, and the Document that holds
    /// its text.
    /// </summary>
    public class TextEditorControl : UserControl
    {
        private readonly TextAreaControl textAreaControl;
        private readonly Document.Document document;

        public TextEditorControl()
        {
            textAreaControl = new TextAreaControl();
            textAreaControl.Dock = DockStyle.Fill;
            Controls.Add(textAreaControl);
            document = new Document.Document(textAreaControl.TextArea);
        }

        // The text area never draws markers for invalid lines, spaces, line ends or tabs, so these
        // flags are only kept.
        public bool ShowInvalidLines { get; set; }
        public bool ShowSpaces { get; set; }
        public bool ShowEOLMarkers { get; set; }
        public bool ShowTabs { get; set; }

        public Document.Document Document
        {
            get { return document; }
        }

        public TextAreaControl TextAreaControl
        {
            get { return textAreaControl; }
        }

        /// <summary>
        /// Focusing the editor puts the keyboard in its text area.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textAreaControl.TextArea.Focus();
        }
    }
}
