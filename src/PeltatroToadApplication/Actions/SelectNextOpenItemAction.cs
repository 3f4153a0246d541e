using System;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Selects the tab after the selected one, the first after the last.
    /// </summary>
    public class SelectNextOpenItemAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            TabControl tabControl = Application.Instance.MainForm.MainTabControl;
            if (tabControl.TabCount > 0)
                tabControl.SelectedIndex = (tabControl.SelectedIndex + 1) % tabControl.TabCount;
        }
    }
}
