using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// An output terminal of an ip block: evaluating it runs the block for the generation and
    /// returns the terminal's value.
    /// </summary>
    class IpOutputSignal : AbstractSignal
    {
        private readonly AbstractIpBlock ip;

        public IpOutputSignal(Symid id, AbstractIpBlock ip)
            : base(id, null)
        {
            this.ip = ip;
        }

        internal override Integer Evaluate(AbstractIpBlock caller, long g)
        {
            ip.Evaluate(g, false);
            return ip.outValue(this);
        }

        internal override Integer PeekValue() { return ip.outValue(this); }

        internal override uint Width() { return (uint)ip.outValue(this).Width; }

        internal override uint Signed() { return (uint)(ip.outValue(this).Signed ? 1 : 0); }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return false;
        }
    }
}
