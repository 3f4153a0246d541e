namespace Peltatro.Toad.Application.Controls
{
    partial class ContainerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.showOutputFromLabel = new System.Windows.Forms.ToolStripLabel();
            this.outputToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.errorListButton = new System.Windows.Forms.ToolStripButton();
            this.contentsPanel = new System.Windows.Forms.Panel();
            this.consoleOutputControl = new Peltatro.Toad.Application.Controls.ConsoleOutputControl();
            this.messageListControl = new Peltatro.Toad.Application.Controls.MessageListControl();
            this.toolStrip.SuspendLayout();
            this.contentsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.CanOverflow = false;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showOutputFromLabel,
            this.outputToolStripComboBox,
            this.errorListButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(537, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // showOutputFromLabel
            // 
            this.showOutputFromLabel.Name = "showOutputFromLabel";
            this.showOutputFromLabel.Size = new System.Drawing.Size(97, 22);
            this.showOutputFromLabel.Text = "Show output from:";
            // 
            // outputToolStripComboBox
            // 
            this.outputToolStripComboBox.Name = "outputToolStripComboBox";
            this.outputToolStripComboBox.Size = new System.Drawing.Size(100, 25);
            this.outputToolStripComboBox.Text = "Output";
            // 
            // errorListButton
            // 
            this.errorListButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorListButton.Image = global::Peltatro.Toad.Application.Configuration.Resources.errorlist;
            this.errorListButton.Name = "errorListButton";
            this.errorListButton.Size = new System.Drawing.Size(70, 22);
            this.errorListButton.Text = "Error List";
            // 
            // contentsPanel
            // 
            this.contentsPanel.Controls.Add(this.consoleOutputControl);
            this.contentsPanel.Controls.Add(this.messageListControl);
            this.contentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentsPanel.Location = new System.Drawing.Point(0, 25);
            this.contentsPanel.Name = "contentsPanel";
            this.contentsPanel.Size = new System.Drawing.Size(537, 178);
            this.contentsPanel.TabIndex = 4;
            // 
            // consoleOutputControl
            // 
            this.consoleOutputControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.consoleOutputControl.Location = new System.Drawing.Point(0, 0);
            this.consoleOutputControl.Name = "consoleOutputControl";
            this.consoleOutputControl.Size = new System.Drawing.Size(537, 178);
            this.consoleOutputControl.TabIndex = 1;
            this.consoleOutputControl.Visible = false;
            // 
            // messageListControl
            // 
            this.messageListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageListControl.Location = new System.Drawing.Point(0, 0);
            this.messageListControl.Name = "messageListControl";
            this.messageListControl.Size = new System.Drawing.Size(537, 178);
            this.messageListControl.TabIndex = 0;
            // 
            // ContainerPanel
            // 
            this.Controls.Add(this.contentsPanel);
            this.Controls.Add(this.toolStrip);
            this.Name = "ContainerPanel";
            this.Size = new System.Drawing.Size(537, 203);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contentsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel showOutputFromLabel;
        private System.Windows.Forms.ToolStripComboBox outputToolStripComboBox;
        private System.Windows.Forms.Panel contentsPanel;
        private System.Windows.Forms.ToolStripButton errorListButton;
        private ConsoleOutputControl consoleOutputControl;
        private MessageListControl messageListControl;
    }
}
