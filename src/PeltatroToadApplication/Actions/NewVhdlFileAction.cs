/*
 * Creates an untitled VHDL file, opens its tab page, and then registers it among the application's
 * open items.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    public class NewVhdlFileAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            VhdlTextFile newVhdlFile = new VhdlTextFile();
            newVhdlFile.OpenTabPage();
            Application.Instance.AddOpenItem(newVhdlFile);
        }
    }
}
