/*
 * Creates an untitled text file, opens its tab page, and then registers it among the application's
 * open items.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    public class NewTextFileAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            TextFile newTextFile = new TextFile();
            newTextFile.OpenTabPage();
            Application.Instance.AddOpenItem(newTextFile);
        }
    }
}
