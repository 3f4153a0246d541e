/*
 * A plain text document item whose tab page holds a single text editor control. The editor's
 * document is where file contents are loaded and where they are written from. OpenTabPageInternal
 * must run first, since Contents, Document, TextEditor and the open, save and close hooks all read
 * the editor as tabPage.Controls[0]. Edits reach ItemBase through DocumentChanged, which marks the
 * item unsaved.
 */
using System;
using Peltatro.Toad.TextEditor.Document;
using System.IO;
using Peltatro.Toad.TextEditor;

namespace Peltatro.Toad.Application.Items
{
    [Serializable]
    public class TextFile : ItemBase
    {
        public override string  FileTypeName
        {
            get { return "Text"; }
        }

        public override string Extension
        {
            get { return "txt"; }
        }

        public string Contents
        {
            get
            {
                System.Diagnostics.Debug.Assert(tabPage != null);

                // Reads the live editor text rather than the file on disk, so unsaved edits are
                // included; it works only while the tab page is open.
                return (tabPage.Controls[0] as TextEditorControl).Document.TextContent;
            }
        }

        public Document Document
        {
            get
            {
                return (tabPage.Controls[0] as TextEditorControl).Document;
            }
        }

        public TextEditorControl TextEditor
        {
            get
            {
                return (tabPage.Controls[0] as TextEditorControl);
            }
        }

        public TextFile()
        {
            DisplayName = "unnamed.txt";
        }

        protected override void OpenTabPageInternal()
        {
            TextEditorControl control = new TextEditorControl();
            control.ShowInvalidLines = false;
            control.ShowSpaces = false;
            control.ShowEOLMarkers = false;
            control.ShowTabs = false;
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            // The highlighter is chosen from DisplayName, which at this point holds the file name
            // set by Open or the default given by the constructor.
            control.Document.Highlighter = Peltatro.Toad.TextEditor.Document.HighlighterFactory.CreateHighlightingStrategyForFile(DisplayName);
            control.Document.DocumentChanged += new DocumentEventHandler(Document_DocumentChanged);
            tabPage.Controls.Add(control);
        }

        protected override void SaveInternal()
        {
            System.Diagnostics.Debug.Assert(Filename != null);
            System.Diagnostics.Debug.Assert(tabPage != null);

            Document document = (tabPage.Controls[0] as TextEditorControl).Document;

            // StreamWriter overwrites the file at Filename with the editor text, using its default
            // UTF-8 encoding.
            using (StreamWriter output = new StreamWriter(Filename))
                output.Write(document.TextContent);
        }

        protected override void OpenInternal()
        {
            System.Diagnostics.Debug.Assert(Filename != null);
            System.Diagnostics.Debug.Assert(tabPage != null);

            Document document = (tabPage.Controls[0] as TextEditorControl).Document;

            using (StreamReader input = new StreamReader(Filename))
                document.TextContent = input.ReadToEnd();
        }

        protected override void CloseInternal()
        {
            // Detaching the handler needs the editor, so this must run while tabPage is still set.
            Document.DocumentChanged -= new DocumentEventHandler(Document_DocumentChanged);
        }

        void Document_DocumentChanged(object sender, DocumentEventArgs e)
        {
            OnItemContentsChanged();
        }

        /// <summary>
        /// Moves the caret to the given line, scrolls it into view and gives the editor focus.
        /// </summary>
        public virtual void GotoLine(int lineNumber)
        {
            this.TextEditor.TextAreaControl.Caret.Line = lineNumber;
            this.TextEditor.TextAreaControl.ScrollToCaret();
            this.TextEditor.Focus();
        }

        public virtual void GotoPosition(int lineNumber, int columnNumber)
        {
            this.TextEditor.TextAreaControl.JumpTo(lineNumber, columnNumber);
        }
    }
}
