/*
 * Provides the base for simulator signals: each signal has a symbol id, a name, a generation
 * counter, an evaluation state that starts as Stable, and a display base that defaults to 16.
 * Evaluate, PeekValue, Assign, Width, Signed, defineDriver and newDefiner all throw
 * NotImplementedException here. Each subclass overrides only the operations its kind of signal
 * supports. Show depends on PeekValue, so it works only for subclasses that override PeekValue.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Parser;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    public abstract class AbstractSignal
    {
        // --- types ---

        public enum EvaluationState { Stable = 0, Evaluation = 1 }

        // --- properties ---

        public Symid Id { get { return id; } }
        public string Name { get { return name; } }

        // --- members ---

        readonly private Symid id;
        protected readonly string name;
        /// <summary>
        /// Starts at 0 in the constructor; IsGeneration overrides compare a requested generation
        /// against it.
        /// </summary>
        protected long generation;
        public EvaluationState currentstate;
        /// <summary>
        /// Radix passed to the value's ToString by Show; SetBase replaces it.
        /// </summary>
        protected int @base = 16;

        // --- functions ---

        public abstract bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals);

        /// <summary>
        /// Some subclasses pass a null name, for example constant and unary operation signals.
        /// </summary>
        public AbstractSignal(Symid id, string name)
        {
            this.id = id;
            this.name = name;
            this.generation = 0;
            this.currentstate = EvaluationState.Stable;
        }

        internal virtual void newDefiner(Symid sfg, AbstractSignal definer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the width-length in bits of the signal.
        /// </summary>
        internal virtual uint Width()
        {
            throw new NotImplementedException();
            return 0;
        }

        /// <summary>
        /// Returns whether the signal is signed (1) or unsigned (0).
        /// </summary>
        internal virtual uint Signed()
        {
            throw new NotImplementedException();
            return 0;
        }

        internal virtual void defineDriver(AbstractSignal signal)
        {
            throw new NotImplementedException();
        }

        internal virtual Integer PeekValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Receives the requesting IP block and the generation being computed; IP blocks call it
        /// with a null block, and constant and unary subclasses just pass both on or ignore them.
        /// </summary>
        internal virtual Integer Evaluate(AbstractIpBlock ip, Int64 target_generation)
        {
            throw new NotImplementedException();
        }

        internal virtual void Assign(Integer v)
        {
            throw new NotImplementedException();
        }

        public virtual void SetBase(int @base)
        {
            this.@base = @base;
        }

        public virtual void Show(StringBuilder buffer)
        {
            buffer.Append(PeekValue().ToString(@base));
        }

        /// <summary>
        /// Returns false unless a subclass overrides it to compare against its stored generation.
        /// </summary>
        public virtual bool IsGeneration(long g) { return false; }
    }
}
