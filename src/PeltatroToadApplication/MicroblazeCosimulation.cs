using System;
using System.IO;
using System.Text;
using System.Threading;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Microblaze.Simulator.Engine;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// Runs a MicroBlaze program on the default platform together with a GEZEL model, whose
    /// opbipifslave blocks answer on the bus. The run goes on a worker thread; the events are raised
    /// on the thread that called Run, the UI thread.
    /// </summary>
    public class MicroblazeCosimulation
    {
        private SynchronizationContext uiContext;
        private Microblaze.Simulator.Engine.Simulator simulator;
        private bool isRunning;
        private readonly StringBuilder pendingOutput = new StringBuilder();

        public event EventHandler<SimulationEventArgs> SimulationStarted;
        public event EventHandler<SimulationEventArgs> SimulationDone;

        /// <summary>
        /// The co-simulation log: loading and end of the program, the OPB slave accesses and the
        /// GEZEL model's output.
        /// </summary>
        public event EventHandler<SimulationOutputReadyEventArgs> SimulationOutputReady;

        /// <summary>
        /// The ELF file that Run loads, chosen in Setup; null until then.
        /// </summary>
        public string ElfFileName { get; set; }

        /// <summary>
        /// Whether Run opens the disassembly window of the program it loads, chosen in Setup.
        /// </summary>
        public bool ShowDisassembly { get; set; }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        /// <summary>
        /// Sets up the GEZEL simulation of the model and the MicroBlaze simulator, which opens the
        /// RS-232 console window, loads the program and runs it on a worker thread. The console
        /// window of the previous run is closed first. A model or program that cannot be set up is
        /// reported in the log, and the run is done at once.
        /// </summary>
        public void Run(Model model)
        {
            uiContext = SynchronizationContext.Current;
            if (simulator != null)
                simulator.CleanUp();
            simulator = null;
            isRunning = true;
            if (SimulationStarted != null)
                SimulationStarted(this, new SimulationEventArgs());
            try
            {
                Simulation gezel = new Simulation();
                gezel.SimulationOutputReady += delegate(object sender, SimulationOutputReadyEventArgs e) { output(e.Text); };
                gezel.Setup(model);
                simulator = new Microblaze.Simulator.Engine.Simulator(PlatformDescription.CreateDefault(), gezel);
                simulator.Progress += delegate(object sender, ProgressEventArgs e) { output(e.Text + Environment.NewLine); };
                simulator.OpbIpifOutputWriter = new OutputWriter(this);
                simulator.LoadElf(ElfFileName);
                if (ShowDisassembly)
                    simulator.ShowDisassembly();
            }
            catch (Exception exception)
            {
                output(exception.Message + Environment.NewLine);
                done();
                return;
            }
            Microblaze.Simulator.Engine.Simulator running = simulator;
            Thread thread = new Thread(delegate() { running.Run(); done(); });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Ends a run before its next instruction.
        /// </summary>
        public void Stop()
        {
            if (simulator != null)
                simulator.Stop();
        }

        private void output(string text)
        {
            // Under Mono the posted calls may run out of order: each hands on all the text that waits.
            lock (pendingOutput) pendingOutput.Append(text);
            uiContext.Post(delegate
            {
                lock (pendingOutput)
                {
                    if (SimulationOutputReady != null)
                        SimulationOutputReady(this, new SimulationOutputReadyEventArgs(pendingOutput.ToString()));
                    pendingOutput.Length = 0;
                }
            }, null);
        }

        private void done()
        {
            uiContext.Post(delegate
            {
                isRunning = false;
                if (SimulationDone != null)
                    SimulationDone(this, new SimulationEventArgs());
            }, null);
        }

        /// <summary>
        /// Hands the OPB slave log to the output events.
        /// </summary>
        private class OutputWriter : TextWriter
        {
            private readonly MicroblazeCosimulation cosimulation;

            public OutputWriter(MicroblazeCosimulation cosimulation)
            {
                this.cosimulation = cosimulation;
            }

            public override Encoding Encoding
            {
                get { return Encoding.Unicode; }
            }

            public override void Write(char value)
            {
                cosimulation.output(value.ToString());
            }

            public override void Write(char[] buffer, int index, int count)
            {
                cosimulation.output(new string(buffer, index, count));
            }
        }
    }
}
