using System;
using System.Collections.Generic;
using System.Text;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Base for plug-in IP blocks. Inputs and outputs share one ioValues list, indexed in the order
    /// they were added.
    /// </summary>
    public abstract class AbstractIpBlock
    {
        // --- types ---

        public enum IoDirection { Input = 0, Output = 1 }

        // --- list of input and output signals

        List<AbstractSignal> inputs;
        List<AbstractSignal> outputs;

        // --- tool used for evaluation

        protected Dictionary<AbstractSignal, uint> ioMap;

        // --- values of generation and io values

        protected long generation;
        
        protected List<Integer> ioValues;
        private StringBuilder outputBuffer;

        // --- auxiliary parameters for integration in simulator

        private readonly string name;

        // --- accessor functions

        internal List<AbstractSignal> Inputs { get { return inputs; } }
        internal List<AbstractSignal> Outputs { get { return outputs; } }

        public StringBuilder OutputBuffer { get { return outputBuffer; } internal set { outputBuffer = value; } }
        public string Name { get { return name; } }

        public abstract void Run();

        public AbstractIpBlock(string name)
        {
            this.name = name;
            this.inputs = new List<AbstractSignal>();
            this.outputs = new List<AbstractSignal>();
            this.ioMap = new Dictionary<AbstractSignal, uint>();

            this.ioValues = new List<Integer>();
        }

        internal virtual void addInput(InputSignal inputSignal, string terminal, uint wlenreq, uint signreq)
        {
            inputs.Add(inputSignal);
            ioValues.Add(new Integer((int)wlenreq, signreq == 1));
            // The pin index is the order of addition, so terminal order in the model must match
            // the block's CheckTerminal numbering.
            ioMap[inputSignal] = (uint)(ioValues.Count - 1);
            if (!CheckTerminal(ioValues.Count - 1, terminal, IoDirection.Input))
            {
                // A wrong terminal only gives a warning, so OutputBuffer must be set before
                // terminals are added.
                outputBuffer.AppendLine("Warning: ipblock terminal name mismatch for input ");
                outputBuffer.AppendLine(terminal + " (" + (ioValues.Count - 1) + ")\n");
            }
        }

        internal virtual void addOutput(IpOutputSignal outputSignal, string terminal, uint wlenreq, uint signreq)
        {
            outputs.Add(outputSignal);
            ioValues.Add(new Integer((int)wlenreq, signreq == 1));
            ioMap[outputSignal] = (uint)(ioValues.Count - 1);
            if (!CheckTerminal(ioValues.Count - 1, terminal, IoDirection.Output))
            {
                outputBuffer.AppendLine("Warning: ipblock terminal name mismatch for output");
                outputBuffer.AppendLine(terminal + " (" + (ioValues.Count - 1) + ")\n");
            }

        }

        public virtual void Evaluate(long g, bool topLevelCall)
        {
            // Runs at most once per generation. Inputs are read first, then Run updates ioValues,
            // and then outputs are evaluated so they pick up the new values.
            if (this.generation != g)
            {
                foreach (InputSignal i in inputs)
                {
                    this.ioValues[(int)ioMap[i]].ValueCopy(i.Evaluate(null, g));
                }
                this.Run();
                this.generation = g;
                foreach (AbstractSignal o in outputs)
                {
                    // Called for its side effect on the output signals; the result is not used.
                    o.Evaluate(null, g);
                }
            }
        }

        /// <summary>
        /// Gets the value of an output IPblock signal.
        /// </summary>
        /// <param name="signal">The output IPblock signal to get the value from.</param>
        /// <returns>Returns the value of the output IPblock signal.</returns>
        /// <remarks>The reference to the output IPblock signal should be found in the 'Outputs'-list of the IPblock.</remarks>

        internal Integer outValue(AbstractSignal signal)
        {
            // Only signals registered through addOutput have an io slot.
            if (!outputs.Contains(signal))
            {
                throw new ApplicationException("cannot find ip output");
            }

            return ioValues[(int)ioMap[signal]];
        }


        // --- settings that can be used to customize the scheduling ---

        public virtual bool CannotSleepTest() { return true; }
        public virtual bool NeedsWakeupTest() { return false; }
        public abstract void SetParameter(string parameter);
        public virtual void Touch() { }
        public abstract bool CheckTerminal(int n, string tname, IoDirection dir);
    }
}
