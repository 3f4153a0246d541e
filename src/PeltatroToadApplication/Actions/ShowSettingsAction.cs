/*
 * Opens the settings dialog modally, so Execute returns only once the user closes it.
 */
using System;

namespace Peltatro.Toad.Application.Actions {
    public class ShowSettingsAction : ActionBase {
        public ShowSettingsAction() {
        }

        public override void Execute(object sender, EventArgs e)
        {
            new Forms.SettingsDialogForm().ShowDialog();
        }

    }
}
