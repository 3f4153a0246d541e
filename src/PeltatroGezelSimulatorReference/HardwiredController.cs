using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Activates the same sfgs in every cycle.
    /// </summary>
    class HardwiredController : AbstractController
    {
        private readonly List<Symid> sfgs;

        public HardwiredController(List<Symid> sfgs)
        {
            this.sfgs = sfgs;
        }

        internal override List<Symid> Select(long g)
        {
            return sfgs;
        }
    }
}
