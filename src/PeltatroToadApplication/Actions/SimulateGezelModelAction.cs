using System;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Parses and verifies the selected Gezel file and simulates it for the cycles set in the
    /// simulation tool strip, with the output in the output page; a model with errors shows the
    /// error list instead. Enabled while the selected file's simulation does not run.
    /// </summary>
    public class SimulateGezelModelAction : SelectedSimulationAction
    {
        public override void Execute(object sender, EventArgs e)
        {
            GezelTextFile gtf = Application.Instance.SelectedItem as GezelTextFile;
            if (gtf == null)
                return;
            GezelModelAnalysis analysis = Application.Instance.GezelModelAnalysis;
            if (!analysis.Analyze(gtf))
            {
                Application.Instance.MainForm.LayoutControl.ContainerPanel.SetCurrentPage("ErrorList");
                return;
            }
            gtf.Simulate(analysis.GezelModel, Application.Instance.MainForm.SimulationToolStrip.CyclesToRun);
            Application.Instance.MainForm.LayoutControl.ContainerPanel.SetCurrentPage("Gezel Simulation Output");
        }

        protected override bool IsEnabledFor(Simulation simulation)
        {
            return !simulation.IsRunning;
        }
    }
}
