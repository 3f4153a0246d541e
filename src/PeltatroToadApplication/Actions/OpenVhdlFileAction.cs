/*
 * Opens a VHDL file and adds it to the application's open items only when the item's Open call
 * returns true.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    public class OpenVhdlFileAction : ActionBase
    {
        public OpenVhdlFileAction()
        {
        }

        public override void Execute(object sender, EventArgs e)
        {
            VhdlTextFile vhdlFile = new VhdlTextFile();
            if (vhdlFile.Open())
            {
                Application.Instance.AddOpenItem(vhdlFile);
            }
        }
    }
}
