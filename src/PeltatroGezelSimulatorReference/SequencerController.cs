using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Activates one sfg per cycle, in the listed order, and starts again after the last.
    /// </summary>
    class SequencerController : AbstractController
    {
        private readonly List<Symid> steps;
        private int step;

        public SequencerController(List<Symid> steps)
        {
            this.steps = steps;
        }

        internal override List<Symid> Select(long g)
        {
            var selected = new List<Symid>();
            if (steps.Count > 0)
                selected.Add(steps[step]);
            return selected;
        }

        internal override void Tick()
        {
            if (steps.Count > 0)
                step = (step + 1) % steps.Count;
        }
    }
}
