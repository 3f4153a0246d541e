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
            consoleOutputTextBox1.Clear();
        }

        public void Append(char c)
        {
            consoleOutputTextBox1.Append(c);
        }

        /// <summary>
        /// A simulation raises its events on its worker thread, which waits while they are handled
        /// on the UI thread; one that gets there after its file was left is dropped.
        /// </summary>
        private static bool isSelected(object simulation)
        {
            GezelTextFile gezel = Application.Instance.SelectedItem as GezelTextFile;
            return gezel != null && gezel.Simulation == simulation;
        }

        private void handleOutputReadyEvent(object sender, SimulationOutputReadyEventArgs e)
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => { if (isSelected(sender)) handleOutputReadyEvent(sender, e); }));
            // Empty output chunks are skipped.
            else if (e.Text != "")
                consoleOutputTextBox1.AppendText(e.Text);
        }

        #region Event Handling

        /// <summary>
        /// Each new run clears the console, so it shows only the current run's output.
        /// </summary>
        private void HandleSimulationStartedEvent(object sender, SimulationEventArgs args)
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => { if (isSelected(sender)) HandleSimulationStartedEvent(sender, args); }));
            else
                consoleOutputTextBox1.Clear();
        }

        #endregion

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
            {
                GezelTextFile gezel = e.SelectedItem as GezelTextFile;

                consoleOutputTextBox1.Clear();
                // Replays output the simulation produced before this file was selected, then
                // subscribes to receive new output.
                consoleOutputTextBox1.AppendText( gezel.Simulation.OutputBuffer.ToString() );

                // A new delegate is used here, yet the removal in Instance_SelectedItemChanging
                // still matches, because delegates compare equal by target and method.
                gezel.Simulation.SimulationOutputReady += new EventHandler<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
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
                gezel.Simulation.SimulationOutputReady -= new EventHandler<SimulationOutputReadyEventArgs>(handleOutputReadyEvent);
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
            this.consoleOutputTextBox1 = new ConsoleOutputTextBox();
            this.SuspendLayout();
            // 
            // consoleOutputTextBox1
            // 
            this.consoleOutputTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.consoleOutputTextBox1.Location = new System.Drawing.Point(0, 0);
            this.consoleOutputTextBox1.Name = "consoleOutputTextBox1";
            this.consoleOutputTextBox1.TabIndex = 0;
            // 
            // ConsoleOutputControl
            // 
            this.Controls.Add(this.consoleOutputTextBox1);
            this.Name = "ConsoleOutputControl";
            this.ResumeLayout(false);

        }

        private ConsoleOutputTextBox consoleOutputTextBox1;

    }
}
