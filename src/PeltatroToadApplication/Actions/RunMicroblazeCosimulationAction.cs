/*
 * Runs the MicroBlaze co-simulation on the selected GEZEL model. UpdateEnabled recomputes the
 * whole enabling condition whenever the selection changes or a run starts or finishes, and the
 * setup action calls it after a program is chosen. Execute parses and verifies the model first. It
 * starts the run only when that gives no errors, and it brings the output page forward before
 * doing so.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Runs the program chosen in Setup with the selected GEZEL model and shows the co-simulation
    /// log. Enabled while a GEZEL file is selected, a program is chosen and no run is active.
    /// </summary>
    public class RunMicroblazeCosimulationAction : ActionBase
    {
        public RunMicroblazeCosimulationAction()
        {
            Enabled = false;
            // The anonymous handlers ignore their event arguments; each one just recomputes the
            // full condition.
            Application.Instance.SelectedItemChanged += delegate { UpdateEnabled(); };
            Application.Instance.MicroblazeCosimulation.SimulationStarted += delegate { UpdateEnabled(); };
            Application.Instance.MicroblazeCosimulation.SimulationDone += delegate { UpdateEnabled(); };
        }

        public void UpdateEnabled()
        {
            MicroblazeCosimulation cosimulation = Application.Instance.MicroblazeCosimulation;
            Enabled = Application.Instance.SelectedItem is GezelTextFile && !string.IsNullOrEmpty(cosimulation.ElfFileName) && !cosimulation.IsRunning;
        }

        public override void Execute(object sender, EventArgs e)
        {
            GezelTextFile gezelTextFile = Application.Instance.SelectedItem as GezelTextFile;
            if (gezelTextFile == null)
                return;

            List<ParseError> parseErrors = new List<ParseError>();
            List<VerificationError> verificationErrors = new List<VerificationError>();
            List<VerificationWarning> verificationWarnings = new List<VerificationWarning>();
            Model model = gezelTextFile.ParseAndVerifyModel(ref parseErrors, ref verificationErrors, ref verificationWarnings);
            // Warnings alone do not stop the run; a null model or any parse or verification error
            // shows a message and returns without running.
            if (model == null || parseErrors.Count > 0 || verificationErrors.Count > 0)
            {
                MessageBox.Show("Model contains errors - correct them and try again", "Error");
                return;
            }
            // The output page is brought forward through the registered ShowOutputAction before
            // Run starts.
            Actions[typeof(ShowOutputAction)].Execute(sender, e);
            Application.Instance.MicroblazeCosimulation.Run(model);
        }
    }
}
