/*
 * Delegates to the static Project.OpenProject and sets no Enabled state of its own.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
    public class OpenProjectAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            Project.OpenProject();
        }
    }
}
