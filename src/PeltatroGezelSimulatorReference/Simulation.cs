using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Peltatro.Gezel.Simulator.Reference.Setup;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Runs a verified model cycle by cycle. The setup classes fill the tables; each cycle the
    /// controllers select the active sfgs, registers take their next values, directives print
    /// into OutputBuffer, and the new text goes to standard output and SimulationOutputReady.
    /// </summary>
    public class Simulation
    {
        internal Dictionary<Symid, AbstractSignal> signals;
        internal Dictionary<Symid, Peltatro.Gezel.Model.LookupTable> lookupTables;
        internal Dictionary<Symid, TracerBlock> tracers;
        internal Dictionary<Symid, IDirective> directives;
        internal Dictionary<Symid, string> symbolNames;
        internal Dictionary<Symid, Datapath> datapaths;
        private List<FileSignal> stimuli;
        private int currentControlstep;
        private int published;
        private volatile bool endRequested;
        private bool finished;

        public Dictionary<Symid, AbstractIpBlock> IpBlocks { get; private set; }
        public StringBuilder OutputBuffer { get; private set; }
        public bool DebugMode { get; set; }
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Number of completed cycles; after a step it is one past the cycle just run.
        /// </summary>
        public long Cycle { get; private set; }

        public event EventHandler<SimulationEventArgs> SimulationStarted;
        public event EventHandler<SimulationEventArgs> SimulationDone;
        public event EventHandler<SimulationOutputReadyEventArgs> SimulationOutputReady;

        internal int CurrentControlstep { get { return currentControlstep; } }

        public Simulation()
        {
            OutputBuffer = new StringBuilder();
            Reset();
        }

        private void Reset()
        {
            signals = new Dictionary<Symid, AbstractSignal>();
            lookupTables = new Dictionary<Symid, Peltatro.Gezel.Model.LookupTable>();
            tracers = new Dictionary<Symid, TracerBlock>();
            directives = new Dictionary<Symid, IDirective>();
            symbolNames = new Dictionary<Symid, string>();
            datapaths = new Dictionary<Symid, Datapath>();
            IpBlocks = new Dictionary<Symid, AbstractIpBlock>();
            stimuli = new List<FileSignal>();
            OutputBuffer.Clear();
            published = 0;
            currentControlstep = 0;
            Cycle = 0;
            finished = false;
            endRequested = false;
        }

        /// <summary>
        /// Sets the model up for stepping; anything that fails is thrown to the caller.
        /// </summary>
        public void Setup(Peltatro.Gezel.Model.Model model)
        {
            Publish(() =>
            {
                Close();
                Reset();
                SimulationSetup.SetupFromModel(this, model);
                stimuli = signals.Values.OfType<FileSignal>().ToList();
            });
        }

        /// <summary>
        /// Runs exactly one cycle of the model given to Setup.
        /// </summary>
        public void Step()
        {
            Publish(step);
        }

        private void step()
        {
            long g = Cycle + 1;
            foreach (var dp in datapaths.Values)
                dp.ClearActive();
            currentControlstep++;
            foreach (var dp in datapaths.Values)
                dp.SelectSignalFlowGraphs(g);
            foreach (var dp in datapaths.Values)
                dp.Evaluate(g);
            foreach (var ip in IpBlocks.Values)
                ip.Evaluate(g, true);
            foreach (var stimulus in stimuli)
                stimulus.Evaluate(null, g);
            foreach (var tracer in tracers.Values)
                tracer.Trace(g);
            foreach (var directive in directives.Values)
                if (directive.CanExecute())
                    directive.Execute(g, OutputBuffer);
            if (DebugMode)
                dump(g);
            foreach (var dp in datapaths.Values)
                dp.Tick();
            Cycle = g;
        }

        public SimulationResult SetupAndRun(Peltatro.Gezel.Model.Model model, long cycles)
        {
            IsRunning = true;
            SimulationStarted?.Invoke(this, new SimulationEventArgs());
            var watch = Stopwatch.StartNew();
            SimulationResult result;
            try
            {
                Setup(model);
                while (Cycle < cycles && !finished && !endRequested)
                    Step();
                result = new SimulationResult(watch.Elapsed, Cycle);
            }
            catch (Exception ex)
            {
                Publish(() => { });
                result = new SimulationResult(watch.Elapsed, Cycle, ex);
            }
            finally
            {
                Close();
                IsRunning = false;
            }
            SimulationDone?.Invoke(this, new SimulationEventArgs());
            return result;
        }

        /// <summary>
        /// Ends the run after the current cycle; called by $finish.
        /// </summary>
        internal void Finish()
        {
            finished = true;
        }

        /// <summary>
        /// Asks a running simulation to stop after the current cycle.
        /// </summary>
        public void End()
        {
            endRequested = true;
        }

        /// <summary>
        /// Adds text, such as the message of an aborted run, to the output.
        /// </summary>
        public void Write(string text)
        {
            Publish(() => OutputBuffer.Append(text));
        }

        /// <summary>
        /// Does the work that writes into OutputBuffer and takes its new text while holding the
        /// buffer's lock, so a reader that locks the buffer to copy it and subscribe gets each
        /// text once; the text is handed on after the lock is released.
        /// </summary>
        private void Publish(Action work)
        {
            string text;
            EventHandler<SimulationOutputReadyEventArgs> outputReady;
            lock (OutputBuffer)
            {
                work();
                text = OutputBuffer.ToString(published, OutputBuffer.Length - published);
                published = OutputBuffer.Length;
                outputReady = SimulationOutputReady;
            }
            if (text.Length == 0)
                return;
            Console.Out.Write(text);
            Console.Out.Flush();
            outputReady?.Invoke(this, new SimulationOutputReadyEventArgs(text));
        }

        private void Close()
        {
            foreach (var tracer in tracers.Values)
                tracer.Close();
            foreach (var stimulus in stimuli)
                stimulus.Close();
        }

        /// <summary>
        /// Debug mode: the active sfgs and the registers (current/next) of each datapath.
        /// </summary>
        private void dump(long g)
        {
            foreach (var dp in datapaths.Values)
            {
                OutputBuffer.AppendFormat("[debug] cycle {0} {1}: sfg", g - 1, dp.Name);
                foreach (var sfg in dp.ActiveSignalFlowGraphs)
                    OutputBuffer.Append(' ').Append(symbolNames[sfg]);
                foreach (var register in dp.Registers)
                {
                    OutputBuffer.AppendFormat("; {0} = ", symbolNames[register.Id]);
                    register.Show(OutputBuffer);
                }
                OutputBuffer.AppendLine();
            }
        }
    }
}
