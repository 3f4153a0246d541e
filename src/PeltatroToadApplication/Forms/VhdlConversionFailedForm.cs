/*
 * Displays one exception at a time as its message followed by its stack trace. OnLoad starts at
 * the outermost exception, Next pushes the shown exception and steps to its InnerException, and
 * Previous pops back. Each move ends in updateGui, which rewrites the text and sets both buttons
 * from the new position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Shows an exception and lets the user walk down its InnerException chain and back. Exception
    /// must be set before the form loads.
    /// </summary>
    public class VhdlConversionFailedForm : DialogBaseForm
    {
        #region Constructor 

        public VhdlConversionFailedForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        public Exception Exception
        {
            get { return exception; }
            // The setter only stores the value; the display picks it up at the next load.
            set { exception = value; }
        }

        #endregion

        #region Private 
        /// <summary>
        /// Builds the message, a line break, then the stack trace; an exception with no trace shows
        /// just its message and a trailing line break.
        /// </summary>
        private string formatText(Exception e)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(e.Message);
            stringBuilder.AppendLine();
            // StackTrace can be null for an exception that was never thrown. Appending null adds
            // nothing.
            stringBuilder.Append(e.StackTrace);

            return stringBuilder.ToString();
        }

        private void updateGui()
        {
            exceptionTextBox.Text = formatText(currentException);

            // Next is enabled only when there is an inner exception to step to, so it greys out at
            // the innermost one.
            if (currentException.InnerException != null)
                nextExceptionButton.Enabled = true;
            else
                nextExceptionButton.Enabled = false;

            // Previous is enabled only when a Next has been done and not yet undone.
            if (previousExceptions.Count > 0)
                previousExceptionButton.Enabled = true;
            else
                previousExceptionButton.Enabled = false;
        }

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Enforced at load rather than in the setter, so the property can be set at any time
            // before the form is shown.
            if (exception == null)
                throw new NullReferenceException("Exception not set");

            // Every load starts at the outermost exception.
            currentException = exception;
            updateGui();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Exception currentException = null;
        /// <summary>
        /// Holds the outer exceptions already passed. For example, after Next twice through A, B,
        /// C, it holds B on top of A, and Previous returns to B.
        /// </summary>
        private Stack<Exception> previousExceptions = new Stack<Exception>();
        private System.Windows.Forms.Button previousExceptionButton;
        private System.Windows.Forms.RichTextBox exceptionTextBox;
        private System.Windows.Forms.Button nextExceptionButton;
        private System.Windows.Forms.Label explanationLabel;
        /// <summary>
        /// The outermost exception, which navigation leaves unchanged; currentException is the one
        /// the buttons move.
        /// </summary>
        private Exception exception;

        /// <summary>
        /// Pushing before stepping down is what lets Previous return, and the null check repeats
        /// the button's enabled state as a guard.
        /// </summary>
        private void nextExceptionButton_Click(object sender, EventArgs e)
        {
            if (currentException.InnerException != null)
            {
                previousExceptions.Push(currentException);
                currentException = currentException.InnerException;
                updateGui();
            }
       
        }

        /// <summary>
        /// Popping restores the exception shown before the last Next, so Previous undoes Next moves
        /// in reverse order.
        /// </summary>
        private void previousExceptionButton_Click(object sender, EventArgs e)
        {
            if (previousExceptions.Count > 0)
            {
                currentException = previousExceptions.Pop();
                updateGui();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// contentPanel, headerPanel and dialogHeadingLabel are not declared in this class and come
        /// from DialogBaseForm; this form adds its own controls to contentPanel.
        /// </summary>
        private void InitializeComponent() {
            this.previousExceptionButton = new System.Windows.Forms.Button();
            this.exceptionTextBox = new System.Windows.Forms.RichTextBox();
            this.nextExceptionButton = new System.Windows.Forms.Button();
            this.explanationLabel = new System.Windows.Forms.Label();
            this.contentPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.explanationLabel);
            this.contentPanel.Controls.Add(this.nextExceptionButton);
            this.contentPanel.Controls.Add(this.exceptionTextBox);
            this.contentPanel.Controls.Add(this.previousExceptionButton);
            this.contentPanel.Size = new System.Drawing.Size(668, 324);
            // 
            // dialogHeadingLabel
            // 
            this.dialogHeadingLabel.Size = new System.Drawing.Size(260, 25);
            this.dialogHeadingLabel.Text = "VHDL Conversion Failed";
            // 
            // previousExceptionButton
            // 
            this.previousExceptionButton.Location = new System.Drawing.Point(30, 283);
            this.previousExceptionButton.Name = "previousExceptionButton";
            this.previousExceptionButton.Size = new System.Drawing.Size(75, 23);
            this.previousExceptionButton.TabIndex = 0;
            this.previousExceptionButton.Text = "Previous";
            this.previousExceptionButton.UseVisualStyleBackColor = true;
            this.previousExceptionButton.Click += new System.EventHandler(this.previousExceptionButton_Click);
            // 
            // exceptionTextBox
            // 
            this.exceptionTextBox.Location = new System.Drawing.Point(30, 36);
            this.exceptionTextBox.Name = "exceptionTextBox";
            this.exceptionTextBox.Size = new System.Drawing.Size(611, 241);
            this.exceptionTextBox.TabIndex = 1;
            this.exceptionTextBox.Text = "";
            // 
            // nextExceptionButton
            // 
            this.nextExceptionButton.Location = new System.Drawing.Point(111, 283);
            this.nextExceptionButton.Name = "nextExceptionButton";
            this.nextExceptionButton.Size = new System.Drawing.Size(75, 23);
            this.nextExceptionButton.TabIndex = 2;
            this.nextExceptionButton.Text = "Next";
            this.nextExceptionButton.UseVisualStyleBackColor = true;
            this.nextExceptionButton.Click += new System.EventHandler(this.nextExceptionButton_Click);
            // 
            // explanationLabel
            // 
            this.explanationLabel.AutoSize = true;
            this.explanationLabel.Location = new System.Drawing.Point(27, 20);
            this.explanationLabel.Name = "explanationLabel";
            this.explanationLabel.Size = new System.Drawing.Size(579, 13);
            this.explanationLabel.TabIndex = 3;
            this.explanationLabel.Text = "The conversion of the Gezel model into synthesizable VHDL failed.  Below is the e" +
                "xception trace from the conversion tool.";
            // 
            // VhdlConversionFailedForm
            // 
            this.ClientSize = new System.Drawing.Size(668, 463);
            this.Name = "VhdlConversionFailedForm";
            this.Text = "VHDL Conversion Failed";
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
