/*
 * Creates an empty Gezel text file, opens its editor tab and then registers it with the
 * application's open items.
 */
using System;
using System.Windows.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    public class NewGezelModelAction : ActionBase
    {
        public NewGezelModelAction()
        {

        }

        public override void Execute(object sender, EventArgs e)
        {
            GezelTextFile newGezelFile = new GezelTextFile();
            newGezelFile.OpenTabPage();
            Application.Instance.AddOpenItem(newGezelFile);
        }
    }
}
