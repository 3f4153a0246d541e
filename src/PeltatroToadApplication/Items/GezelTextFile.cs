using System.Collections.Generic;
using System.Threading;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Peltatro.Gezel.Simulator.Reference;

namespace Peltatro.Toad.Application.Items
{
    /// <summary>
    /// A GEZEL model file, with the simulation that runs it.
    /// </summary>
    public class GezelTextFile : TextFile
    {
        private readonly Simulation simulation = new Simulation();
        private Thread simulationThread;

        public GezelTextFile()
        {
            DisplayName = "unnamed.fdl";
        }

        public override string FileTypeName
        {
            get { return "Gezel"; }
        }

        public override string Extension
        {
            get { return "fdl"; }
        }

        public Simulation Simulation
        {
            get { return simulation; }
        }

        /// <summary>
        /// Parses the editor's text and, when it parsed without errors, verifies the model. The
        /// errors and warnings are added to the caller's lists; null means no model was built.
        /// </summary>
        public Model ParseAndVerifyModel(ref List<ParseError> parseErrors, ref List<VerificationError> verificationErrors, ref List<VerificationWarning> verificationWarnings)
        {
            Model model = ParseModel.Parse(ref parseErrors, Contents, Filename ?? DisplayName);
            if (model != null && parseErrors.Count == 0)
                model.Verify(ref verificationErrors, ref verificationWarnings);
            return model;
        }

        /// <summary>
        /// Runs the model on a worker thread, so the simulation raises its events there. A run
        /// still going is ended first, and this one starts when it is done.
        /// </summary>
        public void Simulate(Model model, long cycles)
        {
            simulation.End();
            Thread previous = simulationThread;
            simulationThread = new Thread(() =>
            {
                if (previous != null)
                    previous.Join();
                SimulationResult result = simulation.SetupAndRun(model, cycles);
                // An aborted run says why in its output, as refsim tells its user.
                if (result.ResultType == SimulationResultType.Failure)
                    simulation.Write(result.Message);
            });
            simulationThread.IsBackground = true;
            simulationThread.Start();
        }

        /// <summary>
        /// A closed file's simulation is ended.
        /// </summary>
        protected override void CloseInternal()
        {
            simulation.End();
            base.CloseInternal();
        }
    }
}
