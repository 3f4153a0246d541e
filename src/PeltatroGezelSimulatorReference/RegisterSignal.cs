/*
 * Models a register as two values: an inner Signal that takes the next value through its definers
 * and drivers, and an output Integer that Evaluate returns. UpdateIn computes the next value for a
 * generation and Tick then copies it into the output, so readers see the old value until Tick
 * runs. Show prints both as output/input, for example 3/5 after UpdateIn computed 5 and before
 * Tick.
 */
using System.Collections.Generic;
using System.Text;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class RegisterSignal : AbstractSignal
    {
        private Signal registerInput;
        private readonly Integer registerOutput;

        public RegisterSignal(Simulation sim, DatapathContext context, Symid id, int wordlength, int sign, string name)
            : base(id, name)
        {
            // The evaluate function of the 'registerInput' signal is called in UpdateIn(),
            // so that the register input value can be displayed after new values
            // have been committed to the registers.
            this.registerInput = new Signal(sim, context, id, wordlength, sign, null, false);
            this.registerOutput = new Integer(wordlength, sign == 1);
        }

        /// <summary>
        /// Without a definer the input is not evaluated, so Tick copies whatever value the input
        /// last held.
        /// </summary>
        public void UpdateIn(long g)
        {
            if (registerInput.HasDefiner())
                registerInput.Evaluate(null, g);
            this.generation = g;
        }

        internal override void Assign(Integer nv)
        {
            registerInput.Assign(nv);
        }

        public void Tick()
        {
            registerOutput.ValueCopy(registerInput.PeekValue());
        }

        internal override uint Width()
        {
            return registerInput.Width();
        }

        internal override uint Signed()
        {
            return registerInput.Signed();
        }

        /// <summary>
        /// Returns the stored output without evaluating anything, so the value is the one committed
        /// by the last Tick.
        /// </summary>
        internal override Integer Evaluate(AbstractIpBlock ip, long target_generation)
        {
            this.generation = target_generation;
            return registerOutput;
        }

        internal override void newDefiner(Symid sfg, AbstractSignal definer)
        {
            registerInput.newDefiner(sfg, definer);
        }

        internal override void defineDriver(AbstractSignal signal)
        {
            registerInput.defineDriver(signal);
        }

        /// <summary>
        /// True only for the generation last passed to UpdateIn or Evaluate.
        /// </summary>
        public override bool IsGeneration(long g)
        {
            return this.generation == g;
        }

        public override void Show(StringBuilder buffer)
        {
            buffer.Append(registerOutput.ToString(@base));
            buffer.Append('/');
            buffer.Append(registerInput.PeekValue().ToString(@base));
        }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return false;
        }
    }
}
