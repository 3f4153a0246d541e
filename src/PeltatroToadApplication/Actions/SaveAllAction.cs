/*
 * Saves every open item by calling Save on each one, in the order that OpenItems gives them.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions {
    public class SaveAllAction : ActionBase {
        public SaveAllAction() {
        }

        public override void Execute(object sender, EventArgs e) {
            foreach (ItemBase item in Application.Instance.OpenItems)
                item.Save();
        }
    }
}
