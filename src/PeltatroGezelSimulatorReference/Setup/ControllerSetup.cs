/*
 * Turns each model controller into a runtime controller attached to its simulated datapath. For
 * every controller it finds the datapath, maps that datapath's sfg names to ids, converts the
 * controller's sfg names through this map and builds a controller of the declared type. For an FSM
 * it first sets up a signal for each condition in every transition tree, and FsmController
 * evaluates these signals each cycle.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
    /// <summary>
    /// Gives each simulated datapath the runtime controller (hardwired, sequencer or fsm) that
    /// the model declares for it. Runs after the datapaths are set up.
    /// </summary>
    internal static class ControllerSetup
    {
        internal static void setupController(Simulation sim, Model.Model model)
        {
            foreach (Controller controller in model.Controllers.Values)
            {
                Model.Datapath datapath;
                // A controller gets no runtime controller if it has no datapath reference, if its
                // datapath is missing from the model, or if that datapath was not set up in the
                // simulation.
                if (controller.DatapathRef == null || !model.Datapaths.TryGetValue(controller.DatapathRef, out datapath)
                    || !sim.datapaths.ContainsKey(datapath.Id))
                    continue;
                Datapath rtdp = sim.datapaths[datapath.Id];

                var sfgIds = new Dictionary<string, Symid>();
                foreach (var sfg in datapath.SignalFlowGraphs)
                    sfgIds[sfg.Key] = sfg.Value.Id;
                // A name that is not among the datapath's sfgs throws KeyNotFoundException here.
                var refs = controller.SignalFlowGraphRefs.ConvertAll(name => sfgIds[name]);

                // A controller type other than these three leaves the datapath's controller
                // unchanged.
                switch (controller.Type)
                {
                    case Controller.ControllerType.Hardwired:
                        rtdp.Controller = new HardwiredController(refs);
                        break;
                    case Controller.ControllerType.Sequencer:
                        rtdp.Controller = new SequencerController(refs);
                        break;
                    case Controller.ControllerType.FSM:
                        var conditions = new Dictionary<Transition, AbstractSignal>();
                        foreach (var transition in controller.Transitions.Values)
                            setupConditions(sim, transition, rtdp, datapath, conditions);
                        // A missing initial state passes null, and FsmController then selects
                        // nothing on every cycle.
                        rtdp.Controller = new FsmController(sim, controller.Name,
                            controller.InitialState == null ? null : controller.InitialState.LocalName,
                            controller.Transitions, conditions, sfgIds);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets up the condition of every conditional transition in the tree, outside any sfg.
        /// </summary>
        private static void setupConditions(Simulation sim, Transition transition, Datapath rtdp,
            Model.Datapath datapath, Dictionary<Transition, AbstractSignal> conditions)
        {
            // Leaf ends of the tree and unconditional transitions need no signal.
            if (transition == null || transition.Condition == null)
                return;
            // Runs before the lookup below, which reads from sim.signals the signal for this
            // condition.
            ExpressionSetup.setupExpression(sim, transition.Condition, Symid.NOSYMBOL, rtdp, datapath);
            // A bare identifier uses getRefId, the id of the signal it names, instead of its own
            // expression id.
            Symid id = (transition.Condition.ExpressionType == ExpressionType.Identifier) ?
                SimulationSetup.getRefId(datapath, transition.Condition as LeafExpression) :
                transition.Condition.Id;
            conditions[transition] = sim.signals[id];
            // Both branches are walked, so conditions nested at any depth are registered too.
            setupConditions(sim, transition.FirstTransition, rtdp, datapath, conditions);
            setupConditions(sim, transition.SecondTransition, rtdp, datapath, conditions);
        }
    }
}
