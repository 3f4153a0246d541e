/*
 * Tests the text editor control on a shown form, with every step passed to the fixture's Run so it
 * executes on Toad's user interface thread. The constructor builds a form with a docked editor for
 * each test and Dispose closes it, so no text or highlighter carries over between tests. Each test
 * sets text, moves the caret and inserts strings, then checks the text, change counts or keyword
 * colouring.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Toad.TextEditor;
using Peltatro.Toad.TextEditor.Document;
using Xunit;

namespace Peltatro.Toad.Application.Tests
{
    /// <summary>
    /// The editor as TextFile uses it, shown in a form on Toad's user interface thread (run under
    /// Xvfb).
    /// </summary>
    [Collection("Toad")]
    public class TextEditorTests : IDisposable
    {
        private readonly ToadFixture toad;
        private Form form;
        private TextEditorControl editor;

        public TextEditorTests(ToadFixture toad)
        {
            this.toad = toad;
            toad.Run(() =>
            {
                form = new Form();
                editor = new TextEditorControl();
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                form.Show();
            });
        }

        public void Dispose()
        {
            // The form is disposed through Run because it was created on the user interface
            // thread.
            toad.Run(form.Dispose);
        }

        [Fact]
        public void InsertStringInsertsAtTheCaretLine()
        {
            toad.Run(() =>
            {
                editor.Document.TextContent = "dp a {\n}\n";
                editor.TextAreaControl.Caret.Line = 1;
                editor.TextAreaControl.TextArea.InsertString("  sfg run { }\n");

                Assert.Equal("dp a {\n  sfg run { }\n}\n", editor.Document.TextContent);
                Assert.Equal(2, editor.TextAreaControl.Caret.Line);
            });
        }

        [Fact]
        public void JumpToPutsTheCaretAtLineAndColumnInsideTheText()
        {
            toad.Run(() =>
            {
                editor.Document.TextContent = "dp a {\r\n  reg r : ns(8);\r\n}";
                // The first argument is the line and the second the column. Column 6 of "  reg r"
                // sits before the final r, which gives "qr".
                editor.TextAreaControl.JumpTo(1, 6);
                editor.TextAreaControl.TextArea.InsertString("q");
                editor.TextAreaControl.JumpTo(0, 40);
                editor.TextAreaControl.TextArea.InsertString("#");
                editor.TextAreaControl.JumpTo(7, 0);
                editor.TextAreaControl.TextArea.InsertString("!");

                Assert.Equal("dp a {#\r\n  reg qr : ns(8);\r\n!}", editor.Document.TextContent);
            });
        }

        [Fact]
        public void DocumentChangedFiresOnSetAndOnInsert()
        {
            toad.Run(() =>
            {
                int changes = 0;
                editor.Document.DocumentChanged += new DocumentEventHandler((sender, e) => changes++);

                editor.Document.TextContent = "dp a {\n}\n";
                // Replacing the whole text raises exactly one change.
                Assert.Equal(1, changes);
                editor.TextAreaControl.TextArea.InsertString("x");
                Assert.Equal(2, changes);
            });
        }

        [Theory]
        [InlineData("counter.fdl", "dp c", true)]
        [InlineData("counter.fdl", "  $display(a);", true)]
        [InlineData("counter.fdl", "dpx c", false)]
        [InlineData("top.vhd", "ENTITY top", true)]
        [InlineData("notes.txt", "dp c", false)]
        public void HighlighterColoursKeywordsPerExtension(string fileName, string text, bool coloured)
        {
            toad.Run(() =>
            {
                editor.Document.Highlighter = HighlighterFactory.CreateHighlightingStrategyForFile(fileName);
                editor.Document.TextContent = text;

                // This checks the first non-blank character, for example index 2, the '$' in "
                // $display(a);".
                Assert.Equal(coloured, IsKeywordColour(text.Length - text.TrimStart().Length));
            });
        }

        [Fact]
        public void EditingRecoloursTheChangedLine()
        {
            toad.Run(() =>
            {
                editor.Document.Highlighter = HighlighterFactory.CreateHighlightingStrategyForFile("counter.fdl");
                editor.Document.TextContent = "dp c\nsig";
                // Inserting at column 2 turns "dp" into "dpx". Index 6 is the 's' of "sig", which
                // stays coloured.
                editor.TextAreaControl.JumpTo(0, 2);
                editor.TextAreaControl.TextArea.InsertString("x");

                Assert.False(IsKeywordColour(0));
                Assert.True(IsKeywordColour(6));
            });
        }

        private bool IsKeywordColour(int index)
        {
            TextArea textArea = editor.TextAreaControl.TextArea;
            textArea.Select(index, 1);
            // ARGB values are compared because Color equality also compares names.
            return textArea.SelectionColor.ToArgb() == Color.Blue.ToArgb();
        }
    }
}
