/*
 * Shows the change-log form without blocking, opening a new window every time the action runs.
 */
using System;
using Peltatro.Toad.Application.Items;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application.Actions {
    public class ShowVersionHistoryAction : ActionBase {
        public override void Execute(object sender, EventArgs e) {
            ChangeLogForm clf = new ChangeLogForm();
            clf.Show();
        }
    }
}
