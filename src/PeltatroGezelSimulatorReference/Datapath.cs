/*
 * Runs one datapath's part of a cycle, in the order Simulation.step calls it. ClearActive empties
 * the active sfg list, SelectSignalFlowGraphs refills it from the controller, and Evaluate
 * computes register inputs and defined outputs for that generation. Tick then commits the
 * registers and advances the controller. The active list is shared through ActiveSignalFlowGraphs
 * and IsSignalFlowGraphActive.
 */
using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// A simulated datapath: its ports, registers, children and the sfgs its controller
    /// activated in this cycle.
    /// </summary>
    class Datapath
    {
        internal readonly DatapathContext datapathContext;
        private readonly List<InputSignal> inputs = new List<InputSignal>();
        private readonly List<OutputSignal> outputs = new List<OutputSignal>();
        private readonly List<RegisterSignal> registers = new List<RegisterSignal>();
        private readonly List<Datapath> children = new List<Datapath>();
        private readonly List<AbstractIpBlock> childIpBlocks = new List<AbstractIpBlock>();
        /// <summary>
        /// Only ClearActive empties this list, so skipping it lets one cycle's selections pile onto
        /// the next.
        /// </summary>
        private readonly List<Symid> active = new List<Symid>();

        public Symid Id { get; private set; }
        public string Name { get; private set; }
        internal AbstractController Controller { get; set; }
        internal List<RegisterSignal> Registers { get { return registers; } }
        internal List<Symid> ActiveSignalFlowGraphs { get { return active; } }

        public Datapath(Symid id, string name)
        {
            Id = id;
            Name = name;
            datapathContext = new DatapathContext();
            datapathContext.Datapath = this;
        }

        public bool IsSignalFlowGraphActive(Symid sfg)
        {
            // Ids are matched by val, not by Symid equality; an id listed twice still gives true.
            foreach (var id in active)
                if (id.val == sfg.val)
                    return true;
            return false;
        }

        internal void appendInput(InputSignal signal) { inputs.Add(signal); }
        internal void appendOutput(OutputSignal signal) { outputs.Add(signal); }
        internal void appendRegister(RegisterSignal register) { registers.Add(register); }
        internal void appendChildDatapath(Datapath child) { children.Add(child); }
        internal void appendChildIpBlock(AbstractIpBlock ipBlock) { childIpBlocks.Add(ipBlock); }

        internal void ClearActive()
        {
            active.Clear();
        }

        /// <summary>
        /// Asks the controller for this cycle's sfgs; a datapath without one has none active.
        /// </summary>
        internal void SelectSignalFlowGraphs(long g)
        {
            // AddRange copies the ids, so ClearActive never empties a controller's own list, such
            // as HardwiredController's.
            if (Controller != null)
                active.AddRange(Controller.Select(g));
        }

        /// <summary>
        /// Computes the registers' next values and the outputs that have a definer this cycle.
        /// </summary>
        internal void Evaluate(long g)
        {
            foreach (var register in registers)
                register.UpdateIn(g);
            // Outputs with no definer this cycle are not evaluated and keep their last value.
            foreach (var output in outputs)
                if (output.HasDefiner())
                    output.Evaluate(null, g);
        }

        internal void Tick()
        {
            // Registers commit only after the whole cycle has been evaluated. The controller then
            // advances, so a SequencerController over A,B selects A, then B, then A again.
            foreach (var register in registers)
                register.Tick();
            if (Controller != null)
                Controller.Tick();
        }
    }
}
