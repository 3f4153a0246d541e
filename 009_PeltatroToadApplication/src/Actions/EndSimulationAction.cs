using System;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions {
    /// <summary>
    /// Tracks the selected Gezel file's simulation so the stop button is enabled only while it
    /// runs.
    /// </summary>
    public class EndSimulationAction : ActionBase {
        public EndSimulationAction() {
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e) {
                if (Application.Instance.SelectedItem is GezelTextFile) {
                GezelTextFile gtf = Application.Instance.SelectedItem as GezelTextFile;
                gtf.Simulation.End();
            }
        }

        /// <summary>
        /// Handlers are added each time a Gezel file is selected, so reselecting the same file
        /// attaches them again; events from earlier selections still toggle Enabled.
        /// </summary>
        void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem is GezelTextFile) {
                GezelTextFile gtf = e.SelectedItem as GezelTextFile;
                gtf.Simulation.SimulationStarted += new EventHandler<SimulationEventArgs>(Simulation_SimulationStarted);
                gtf.Simulation.SimulationDone += new EventHandler<SimulationEventArgs>(Simulation_SimulationDone);
                Enabled = gtf.Simulation.IsRunning;
            } else {
                Enabled = false;
            }
        }

        void Simulation_SimulationStarted(object sender, SimulationEventArgs e) {
            Enabled = true;
        }

        void Simulation_SimulationDone(object sender, SimulationEventArgs e) {
            Enabled = false;
        }
    }
}
