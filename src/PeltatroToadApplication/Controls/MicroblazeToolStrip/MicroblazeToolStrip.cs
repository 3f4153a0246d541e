/*
 * Builds a tool strip for the Microblaze co-simulation with a label followed by Setup, Run and
 * Stop buttons. BindActions then hands each button to the registered action of matching type.
 */
using System.Collections.Generic;
using Peltatro.Toad.Application.Actions;

namespace Peltatro.Toad.Application.Controls.MicroblazeToolStrip
{
    public class MicroblazeToolStrip : ToadToolStrip
    {
        private System.Windows.Forms.ToolStripLabel label;
        private System.Windows.Forms.ToolStripButton setupButton;
        private System.Windows.Forms.ToolStripButton runButton;
        private System.Windows.Forms.ToolStripButton stopButton;

        public MicroblazeToolStrip() : base()
        {
            // Images are loaded as resources found relative to this type; the setup button shows
            // text instead of an image.
            System.Drawing.Image runImage = GraphicsLoader.LoadImage(this.GetType(), "run.png");
            System.Drawing.Image stopImage = GraphicsLoader.LoadImage(this.GetType(), "stop.png");
                            
            label = new System.Windows.Forms.ToolStripLabel("Microblaze:");
            setupButton = new System.Windows.Forms.ToolStripButton("Setup");
            setupButton.ToolTipText = "Setup Co-simulation";
            runButton = new System.Windows.Forms.ToolStripButton(runImage);
            runButton.ToolTipText = "Run Co-simulation";
            stopButton = new System.Windows.Forms.ToolStripButton(stopImage);
            stopButton.ToolTipText = "Stop Co-simulation";
            // Item order here is the order the buttons appear on the strip.
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { label, setupButton, runButton, stopButton  });

        }

        /// <summary>
        /// Looks up each action by its type in ActionBase.Actions, so it is called after those
        /// actions exist and after the constructor has created the buttons.
        /// </summary>
        public override void BindActions()
        {
            ActionBase.Actions[typeof(RunMicroblazeCosimulationAction)].BindToolStripItem(runButton);
            ActionBase.Actions[typeof(StopMicroblazeCosimulationAction)].BindToolStripItem(stopButton);
            ActionBase.Actions[typeof(SetupMicroblazeCosimulationAction)].BindToolStripItem(setupButton);
        }
    }
}
