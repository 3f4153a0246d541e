using System;
using System.Windows.Forms;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// An action on the selected Gezel file's simulation, enabled by its state. It follows only
    /// the selected file's simulation; the simulation's events come from its worker thread and are
    /// handled on the UI thread.
    /// </summary>
    public abstract class SelectedSimulationAction : ActionBase
    {
        protected SelectedSimulationAction()
        {
            Enabled = false;
            Application.Instance.SelectedItemChanging += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanging);
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        /// <summary>
        /// Whether the action is enabled for the selected file's simulation.
        /// </summary>
        protected abstract bool IsEnabledFor(Simulation simulation);

        private void updateEnabled()
        {
            GezelTextFile gtf = Application.Instance.SelectedItem as GezelTextFile;
            Enabled = gtf != null && IsEnabledFor(gtf.Simulation);
        }

        private void Instance_SelectedItemChanging(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
            {
                GezelTextFile gtf = e.SelectedItem as GezelTextFile;
                gtf.Simulation.SimulationStarted -= new EventHandler<SimulationEventArgs>(Simulation_StartedOrDone);
                gtf.Simulation.SimulationDone -= new EventHandler<SimulationEventArgs>(Simulation_StartedOrDone);
            }
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
            {
                GezelTextFile gtf = e.SelectedItem as GezelTextFile;
                gtf.Simulation.SimulationStarted += new EventHandler<SimulationEventArgs>(Simulation_StartedOrDone);
                gtf.Simulation.SimulationDone += new EventHandler<SimulationEventArgs>(Simulation_StartedOrDone);
            }
            updateEnabled();
        }

        private void Simulation_StartedOrDone(object sender, SimulationEventArgs e)
        {
            Application.Instance.MainForm.BeginInvoke(new MethodInvoker(updateEnabled));
        }
    }
}
