/*
 * Executing ends the Simulation held by the currently selected Gezel file, and IsEnabledFor
 * derives the enabled state from that simulation's IsRunning flag.
 */
using System;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions {
    /// <summary>
    /// Ends the selected Gezel file's simulation; enabled only while it runs.
    /// </summary>
    public class EndSimulationAction : SelectedSimulationAction {
        public override void Execute(object sender, EventArgs e) {
                // Any other selected item is ignored, so Execute does nothing unless a Gezel file
                // is selected.
                if (Application.Instance.SelectedItem is GezelTextFile) {
                GezelTextFile gtf = Application.Instance.SelectedItem as GezelTextFile;
                gtf.Simulation.End();
            }
        }

        protected override bool IsEnabledFor(Simulation simulation) {
            return simulation.IsRunning;
        }
    }
}
