using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// An assignment in an sfg. It registers itself as the target's definer for that sfg; the
    /// target evaluates it, and so the source, in the cycles in which the sfg is active.
    /// </summary>
    class AssignSignal : AbstractSignal
    {
        private readonly AbstractSignal source;

        public AssignSignal(Symid id, Symid sfg, AbstractSignal target, AbstractSignal source)
            : base(id, null)
        {
            this.source = source;
            target.newDefiner(sfg, this);
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            return source.Evaluate(ip, g);
        }

        internal override Integer PeekValue() { return source.PeekValue(); }

        internal override uint Width() { return source.Width(); }

        internal override uint Signed() { return source.Signed(); }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return source.TraceToSignal(toSignalId, signals);
        }
    }
}
