using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Runtime controller of one datapath: Select names the sfgs active in a cycle, Tick moves
    /// on to the next cycle.
    /// </summary>
    abstract class AbstractController
    {
        internal abstract List<Symid> Select(long g);

        internal virtual void Tick() { }
    }
}
