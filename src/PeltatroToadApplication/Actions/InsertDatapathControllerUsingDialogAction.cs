using System;
using System.Windows.Forms;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts a datapath with one sfg and a controller that runs it, named and of the kind chosen
    /// in a dialog.
    /// </summary>
    public class InsertDatapathControllerUsingDialogAction : InsertGezelTextAction
    {
        public override void Execute(object sender, EventArgs e)
        {
            InsertDatapathControllerForm form = new InsertDatapathControllerForm();
            if (form.ShowDialog() != DialogResult.OK)
                return;

            string text = string.Format("dp {0} {{\n  sfg run {{\n  }}\n}}\n\n{1} {2}({0}) {{\n", form.DatapathName, form.ControllerKind, form.ControllerName);
            if (form.ControllerKind == "fsm")
                text += "  initial s0;\n  @s0 (run) -> s0;\n}\n";
            else
                text += "  run;\n}\n";
            Insert(text);
        }
    }
}
