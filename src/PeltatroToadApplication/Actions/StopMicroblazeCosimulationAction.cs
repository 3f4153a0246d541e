/*
 * Stops the running Microblaze cosimulation. The action stays enabled only while a cosimulation is
 * running: SimulationStarted enables it and SimulationDone disables it again.
 */
using System;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions {
    public class StopMicroblazeCosimulationAction : ActionBase {

        public StopMicroblazeCosimulationAction() {
            Application.Instance.MicroblazeCosimulation.SimulationStarted += new EventHandler<SimulationEventArgs>(MicroblazeCosimulation_SimulationStarted);
            Application.Instance.MicroblazeCosimulation.SimulationDone += new EventHandler<SimulationEventArgs>(MicroblazeCosimulation_SimulationDone);
            // Starts out disabled. If a cosimulation is already running when this is constructed,
            // the action stays disabled until the next start event.
            Enabled = false;
        }

        void MicroblazeCosimulation_SimulationDone(object sender, SimulationEventArgs e) {
            Enabled = false;
        }

        void MicroblazeCosimulation_SimulationStarted(object sender, SimulationEventArgs e) {
            Enabled = true;
        }

        public override void Execute(object sender, EventArgs e) {
            Application.Instance.MicroblazeCosimulation.Stop();
        }
    }
}
