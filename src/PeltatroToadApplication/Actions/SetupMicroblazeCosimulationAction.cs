/*
 * Opens the setup form prefilled with the current program file name and the disassembly flag, and
 * copies both back only when the user confirms with OK.
 */
using System;
using System.Windows.Forms;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Chooses the program of the MicroBlaze co-simulation.
    /// </summary>
    public class SetupMicroblazeCosimulationAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            MicroblazeCosimulation cosimulation = Application.Instance.MicroblazeCosimulation;
            MicroblazeCosimulationSetupForm form = new MicroblazeCosimulationSetupForm();
            form.ElfFileName = cosimulation.ElfFileName;
            form.ShowDisassembly = cosimulation.ShowDisassembly;
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The run action's enabled state depends on ElfFileName, and it listens only to
                // selection and run events, so it is refreshed here straight after the change.
                cosimulation.ElfFileName = form.ElfFileName;
                cosimulation.ShowDisassembly = form.ShowDisassembly;
                ((RunMicroblazeCosimulationAction)Actions[typeof(RunMicroblazeCosimulationAction)]).UpdateEnabled();
            }
        }
    }
}
