/*
 * Window titled RS-232 Terminal that holds a single Rs232ConsoleControl docked to fill it, built
 * by the designer method and handed out through ConsoleControl so other code can reach the
 * terminal control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Microblaze.Simulator.Components.OpbUartLite
{
    public class Rs232ConsoleForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Rs232ConsoleControl consoleControl;

        public Rs232ConsoleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the component container; a finalizer call leaves
            // managed objects alone and goes straight to the base.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.consoleControl = new Peltatro.Microblaze.Simulator.Components.OpbUartLite.Rs232ConsoleControl();
            this.SuspendLayout();
            // 
            // consoleControl
            // 
            this.consoleControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.consoleControl.Location = new System.Drawing.Point(0, 0);
            this.consoleControl.Name = "consoleControl";
            this.consoleControl.Size = new System.Drawing.Size(481, 257);
            this.consoleControl.TabIndex = 0;
            // 
            // Rs232ConsoleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 257);
            this.Controls.Add(this.consoleControl);
            this.Name = "Rs232ConsoleForm";
            this.Text = "RS-232 Terminal";
            this.ResumeLayout(false);

        }
        #endregion

        public Rs232ConsoleControl ConsoleControl
        {
            get { return consoleControl; }
        }
    }
}
