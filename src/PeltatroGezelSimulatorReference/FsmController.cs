/*
 * Runs a datapath's finite state machine during simulation. Each cycle, Select must be called
 * before Tick. Select walks the current state's transition tree, stores the next state and returns
 * the ids of the sfgs to run; Tick then makes the stored state current. ControllerSetup supplies
 * the sfg ids and a signal for every conditional transition.
 */
using System.Collections.Generic;
using Transition = Peltatro.Gezel.Model.Transition;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Finite state machine: each cycle the transition of the current state is followed through
    /// its conditions, evaluated on the committed values, to the sfgs to activate and the next
    /// state, which is taken at Tick.
    /// </summary>
    class FsmController : AbstractController
    {
        private readonly Simulation simulation;
        private readonly string name;
        private readonly Dictionary<string, Transition> transitions;
        private readonly Dictionary<Transition, AbstractSignal> conditions;
        private readonly Dictionary<string, Symid> sfgIds;
        private string state;
        private string nextState;

        public FsmController(Simulation simulation, string name, string initialState,
            Dictionary<string, Transition> transitions, Dictionary<Transition, AbstractSignal> conditions,
            Dictionary<string, Symid> sfgIds)
        {
            this.simulation = simulation;
            this.name = name;
            this.transitions = transitions;
            this.conditions = conditions;
            this.sfgIds = sfgIds;
            state = nextState = initialState;
        }

        internal override List<Symid> Select(long g)
        {
            var selected = new List<Symid>();
            // Reset first, so a state without a transition keeps itself at Tick.
            nextState = state;
            Transition transition;
            // A null initial state, or a state with no transition, yields no sfgs.
            if (state == null || !transitions.TryGetValue(state, out transition))
                return selected;
            // A zero condition takes SecondTransition and any other value takes FirstTransition;
            // the walk stops at the first transition without a condition.
            while (transition.Condition != null)
                transition = conditions[transition].Evaluate(null, g).IsZero() ?
                    transition.SecondTransition : transition.FirstTransition;
            nextState = transition.FirstTargetState;
            // Example: at g 5, machine ctl moving from s0 to s1 prints "4: ctl s0 -> s1".
            if (transition.IsTrace)
                simulation.OutputBuffer.AppendFormat("{0}: {1} {2} -> {3}", g - 1, name, state, nextState).AppendLine();
            // Every sfg name must be in sfgIds, or the dictionary indexer throws.
            foreach (var sfg in transition.FirstTargetSfgs)
                selected.Add(sfgIds[sfg]);
            return selected;
        }

        internal override void Tick()
        {
            state = nextState;
        }
    }
}
