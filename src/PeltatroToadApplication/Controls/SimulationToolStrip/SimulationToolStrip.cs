/*
 * A tool strip with a label, a cycle-count text box and run/stop buttons, which BindActions
 * connects to the Gezel simulation actions. Reading CyclesToRun checks the text box each time, but
 * only while a Gezel file is selected. A bad entry is replaced in the box by the last valid count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Peltatro.Toad.Application.Items;
using Peltatro.Toad.Application.Actions;


namespace Peltatro.Toad.Application.Controls.SimulationToolStrip {
    public class SimulationToolStrip : ToadToolStrip {
        private ToolStripLabel label;
        private ToolStripTextBox cyclesTextBox;
        private ToolStripButton runSimulationButton;
        private ToolStripButton stopSimulationButton;

        /// <summary>
        /// Holds the last valid positive count. It starts at 0 even though the box shows "10", and
        /// changes only on the first read of CyclesToRun while a Gezel file is selected.
        /// </summary>
        private int cyclesToRun;

        public int CyclesToRun {
            get {
                // Reading the property can change the field and rewrite the text box.
                validateCycleCount();
                return cyclesToRun;
            }
        }
        

        public SimulationToolStrip()
            : base() {

            Image runImage = GraphicsLoader.LoadImage(this.GetType(), "run.png");
            Image stopImage = GraphicsLoader.LoadImage(this.GetType(), "stop.png");
            label = new ToolStripLabel("Simulation:");
            cyclesTextBox = new ToolStripTextBox();
            cyclesTextBox.ToolTipText = "Cycles to simulate";
            cyclesTextBox.Width = 100;
            cyclesTextBox.Text = "10";
            runSimulationButton = new ToolStripButton(runImage);
            runSimulationButton.ToolTipText = "Simulate the current Gezel design";
            stopSimulationButton = new ToolStripButton(stopImage);
            stopSimulationButton.ToolTipText = "Stop simulation";
            this.Items.AddRange(new ToolStripItem[] {
                label, 
                cyclesTextBox, 
                runSimulationButton, 
                stopSimulationButton});
        }
        /// <summary>
        /// Binding is done apart from the constructor, and it needs both actions to be registered
        /// in ActionBase.Actions already, or the lookup fails.
        /// </summary>
        public override void BindActions() {
            ActionBase.Actions[typeof(SimulateGezelModelAction)].BindToolStripItem(runSimulationButton);
            ActionBase.Actions[typeof(EndSimulationAction)].BindToolStripItem(stopSimulationButton);
        }

        private void validateCycleCount() {

            // With any other selection, the stored count is returned and the box is left alone.
            if (Application.Instance.SelectedItem is GezelTextFile) {
                try {
                    int newCyclesToRun = int.Parse(cyclesTextBox.Text);
                    // "0" and "-3" parse but are rejected, and the box is reset to the last valid
                    // count. Text such as "abc", or a number too big for an int, makes Parse
                    // throw, and the catch resets the box the same way.
                    if (newCyclesToRun > 0)
                        cyclesToRun = newCyclesToRun;
                    else
                        cyclesTextBox.Text = cyclesToRun.ToString();
                } catch (Exception) {
                    cyclesTextBox.Text = cyclesToRun.ToString();
                }
            }
        }
    }
}
