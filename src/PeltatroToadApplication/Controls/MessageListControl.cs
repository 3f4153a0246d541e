/*
 * Lists the messages of the shared Gezel model analysis in a four-column details view. At run time
 * the constructor subscribes to the analysis's ParsingCompleted event, and its handler passes the
 * work to the control's thread. There addMessages clears the list and refills it through the two
 * addMessage overloads. A click on a row parses the Line cell back into a number and moves the
 * analysed file's caret there, so the Line text that addMessage writes must stay a plain number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Controls
{
    [ToolboxItem(true)]
    public class MessageListControl : UserControl
    {
        public MessageListControl()
        {
            InitializeComponent();

            // Built once and reused for every parse, so each ParsingCompleted call passes the same
            // delegate to Invoke.
            addMessagesDelegate = new AddMessagesDelegate(addMessages);

            // At design time the shared application instance is not used, so the control can be
            // hosted in the designer and keeps its sample row.
            if(LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                listView.Items.Clear();
                Application.Instance.GezelModelAnalysis.ParsingCompleted += new EventHandler<EventArgs>(GezelModelAnalysis_ParsingCompleted);
            }
            
        }

        private delegate void AddMessagesDelegate();

        private AddMessagesDelegate addMessagesDelegate;

        void GezelModelAnalysis_ParsingCompleted(object sender, EventArgs e)
        {
            // Invoke runs addMessages on the control's own thread and waits for it to finish, so
            // the list is only changed from that thread.
            this.Invoke(addMessagesDelegate);
        }

        /// <summary>
        /// Rebuilds the whole list from the current analysis: parse errors first, then verification
        /// errors, then warnings. Image index 0 marks an error and 1 a warning, matching the image
        /// list keys.
        /// </summary>
        private void addMessages()
        {
            // The analysis is read when the rebuild runs on the control's thread, not when the
            // event was raised.
            GezelModelAnalysis analysis = Application.Instance.GezelModelAnalysis;
            
            // Clearing first keeps rows from an earlier parse from piling up, while a message that
            // the analysis reports twice still shows twice.
            listView.Items.Clear();

            foreach (ParseError parseError in analysis.ParseErrors)
            {
                ErrorMessage errorMessage = parseError.ErrorMessage;
                // A message without a position gets empty File and Line cells.
                if (errorMessage.Position != null)
                    addMessage(false, errorMessage.ToString(), errorMessage.Position.File, errorMessage.Position.LineNumber);
                else
                    addMessage(false, errorMessage.ToString());
            }

            // Verification errors pass false, like parse errors, so both get the error icon; only
            // the warnings loop passes true.
            foreach (VerificationError verificationError in analysis.VerificationErrors)
            {
                ErrorMessage errorMessage = verificationError.ErrorMessage;
                if (errorMessage.Position != null)
                    addMessage(false, errorMessage.ToString(), errorMessage.Position.File, errorMessage.Position.LineNumber);
                else
                    addMessage(false, errorMessage.ToString());

            }

            foreach (VerificationWarning warning in analysis.Warnings)
            {
                ErrorMessage errorMessage = warning.ErrorMessage;
                if (errorMessage.Position != null)
                    addMessage(true, errorMessage.ToString(), errorMessage.Position.File, errorMessage.Position.LineNumber);
                else
                    addMessage(true, errorMessage.ToString());
            }
        }

        /// <summary>
        /// A click on a message with a line moves the caret of the analysed file to that line,
        /// opening the file first if it was closed.
        /// </summary>
        private void listView_MouseClick(object sender, EventArgs e)
        {
            // The target is always the analysed file, not the text of the File cell, so every row
            // leads into the same file.
            GezelTextFile file = Application.Instance.GezelModelAnalysis.GezelTextFile;
            uint lineNumber;
            // SubItems[3] is the Line column. Rows added without a position have an empty Line
            // cell, so TryParse fails and the click does nothing; a cell of "12" makes GotoLine
            // receive 11.
            if (file != null && listView.SelectedItems.Count > 0 && uint.TryParse(listView.SelectedItems[0].SubItems[3].Text, out lineNumber))
            {
                Application.Instance.AddOpenItem(file);
                file.GotoLine((int)lineNumber - 1);
            }
        }

        /// <summary>
        /// The line number is written as plain digits by ToString, the form that uint.TryParse in
        /// listView_MouseClick reads back.
        /// </summary>
        private void addMessage(bool isWarning, string description, string file, uint lineNumber)
        {
            // The four texts must follow the column order: icon (text left empty), description,
            // file, line.
            ListViewItem item = new ListViewItem(new string[]{ string.Empty, description, file, lineNumber.ToString() },
                isWarning ? 1 : 0);
            listView.Items.Add(item);
        }

        /// <summary>
        /// Leaves File and Line empty, which makes a click on this row do nothing.
        /// </summary>
        private void addMessage(bool isWarning, string description)
        {
            ListViewItem item = new ListViewItem(new string[] { string.Empty, description, string.Empty, string.Empty },
                isWarning ? 1 : 0);
            listView.Items.Add(item);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer-made "Dummy Error" row shows at design time; the runtime constructor clears
        /// it before any real messages are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "Dummy Error",
            "Dummy file",
            "1"}, 1);
            this.listView = new System.Windows.Forms.ListView();
            this.iconColumnHeader = new System.Windows.Forms.ColumnHeader("");
            this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader("");
            this.fileColumnHeader = new System.Windows.Forms.ColumnHeader("");
            this.lineColumnHeader = new System.Windows.Forms.ColumnHeader("");
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.iconColumnHeader,
            this.descriptionColumnHeader,
            this.fileColumnHeader,
            this.lineColumnHeader});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(697, 200);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 0;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            // 
            // iconColumnHeader
            // 
            this.iconColumnHeader.Text = "";
            this.iconColumnHeader.Width = 20;
            // 
            // descriptionColumnHeader
            // 
            this.descriptionColumnHeader.Text = "Description";
            this.descriptionColumnHeader.Width = 400;
            // 
            // fileColumnHeader
            // 
            this.fileColumnHeader.Text = "File";
            this.fileColumnHeader.Width = 100;
            // 
            // lineColumnHeader
            // 
            this.lineColumnHeader.Text = "Line";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.Images.AddRange(new System.Drawing.Image[] { Configuration.Resources.Error, Configuration.Resources.warning });
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Error.png");
            this.imageList.Images.SetKeyName(1, "warning.png");
            // 
            // MessageListControl
            // 
            this.Controls.Add(this.listView);
            this.Name = "MessageListControl";
            this.Size = new System.Drawing.Size(697, 200);
            this.ResumeLayout(false);

        }

        private ListView listView;
        private ColumnHeader iconColumnHeader;
        private ColumnHeader descriptionColumnHeader;
        private ColumnHeader fileColumnHeader;
        private ColumnHeader lineColumnHeader;
        private ImageList imageList;
    }
}
