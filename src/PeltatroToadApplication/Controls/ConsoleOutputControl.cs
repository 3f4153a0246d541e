using System;
using System.Windows.Forms;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Controls
{
    [System.ComponentModel.ToolboxItem(true)]
    public class ConsoleOutputControl : UserControl
    {
        private EventHandler<SimulationOutputReadyEventArgs> outputReadyEventHandler;
        private EventHandler<SimulationEventArgs> simulationStartedEventHandler;


        public ConsoleOutputControl()
        {
            InitializeComponent();
            outputReadyEventHandler = new EventHandler<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
            simulationStartedEventHandler = new EventHandler<SimulationEventArgs>(HandleSimulationStartedEvent);

            // Changing detaches from the outgoing simulation and Changed attaches to the new one,
            // so only one file's simulation feeds the console.
            Application.Instance.SelectedItemChanging += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanging);
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

            
        public void Clear()
        {
            consoleOutputTextBox.Clear();
        }

        public void Append(char c)
        {
            consoleOutputTextBox.Append(c);
        }

        /// <summary>
        /// The most output replayed on a selection, in characters: the text box takes a second or
        /// so for this much, and longer than the square of the length for more. A run that printed
        /// more while its file was not selected shows its last lines, those that follow a line end.
        /// </summary>
        private const int replayedLength = 65536;

        /// <summary>
        /// Counts the selections.
        /// </summary>
        private int selection;

        /// <summary>
        /// A handler for the selected simulation, which raises its events on its worker thread and
        /// waits while they are handled on the UI thread. They go through the main form, which has
        /// a window handle even while this console was never shown. An event that gets there after
        /// another selection is dropped: the replay of that selection already holds its output.
        /// </summary>
        private EventHandler<T> forThisSelection<T>(EventHandler<T> handler) where T : EventArgs
        {
            int subscribed = selection;
            return (sender, e) => Application.Instance.MainForm.Invoke(new MethodInvoker(() => { if (subscribed == selection) handler(sender, e); }));
        }

        private void handleOutputReadyEvent(object sender, SimulationOutputReadyEventArgs e)
        {
            // Empty output chunks are skipped.
            if (e.Text != "")
                consoleOutputTextBox.AppendText(e.Text);
        }

        #region Event Handling

        /// <summary>
        /// Each new run clears the console, so it shows only the current run's output.
        /// </summary>
        private void HandleSimulationStartedEvent(object sender, SimulationEventArgs args)
        {
            consoleOutputTextBox.Clear();
        }

        #endregion

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            selection++;
            if (e.SelectedItem is GezelTextFile)
            {
                GezelTextFile gezel = e.SelectedItem as GezelTextFile;
                outputReadyEventHandler = forThisSelection<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
                simulationStartedEventHandler = forThisSelection<SimulationEventArgs>(HandleSimulationStartedEvent);

                consoleOutputTextBox.Clear();
                // Replays output the simulation produced before this file was selected, then
                // subscribes to receive new output. A running simulation writes the buffer on its
                // worker thread under the buffer's lock; its new output reaches this thread after
                // the replay.
                string output;
                int start;
                lock (gezel.Simulation.OutputBuffer)
                {
                    start = System.Math.Max(0, gezel.Simulation.OutputBuffer.Length - replayedLength);
                    output = gezel.Simulation.OutputBuffer.ToString(start, gezel.Simulation.OutputBuffer.Length - start);
                    gezel.Simulation.SimulationOutputReady += outputReadyEventHandler;
                }
                if (start > 0)
                    output = output.Substring(output.IndexOf('\n') + 1);
                consoleOutputTextBox.AppendText(output);
                gezel.Simulation.SimulationStarted += simulationStartedEventHandler;

                Application.Instance.MicroblazeCosimulation.SimulationOutputReady += new EventHandler<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
                Application.Instance.MicroblazeCosimulation.SimulationStarted += simulationStartedEventHandler;

                this.Enabled = true;
            }
            else
            {
                // Any selection that is not a Gezel file disables the console, including null.
                this.Enabled = false;
            }
        }

        /// <summary>
        /// Detaches the console from the simulation of e.SelectedItem and from the co-simulation,
        /// so their output and start events no longer reach the text box.
        /// </summary>
        private void Instance_SelectedItemChanging(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
            {
                GezelTextFile gezel = e.SelectedItem as GezelTextFile;
                gezel.Simulation.SimulationOutputReady -= outputReadyEventHandler;
                gezel.Simulation.SimulationStarted -= simulationStartedEventHandler;
                Application.Instance.MicroblazeCosimulation.SimulationOutputReady -= new EventHandler<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
                Application.Instance.MicroblazeCosimulation.SimulationStarted -= simulationStartedEventHandler;
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.consoleOutputTextBox = new ConsoleOutputTextBox();
            this.SuspendLayout();
            // 
            // consoleOutputTextBox
            // 
            this.consoleOutputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.consoleOutputTextBox.Location = new System.Drawing.Point(0, 0);
            this.consoleOutputTextBox.Name = "consoleOutputTextBox";
            this.consoleOutputTextBox.TabIndex = 0;
            // 
            // ConsoleOutputControl
            // 
            this.Controls.Add(this.consoleOutputTextBox);
            this.Name = "ConsoleOutputControl";
            this.ResumeLayout(false);

        }

        private ConsoleOutputTextBox consoleOutputTextBox;

    }
}
