using System.Windows.Forms;

namespace Peltatro.Toad.Application.Controls
{
    /// <summary>
    /// A tool strip of the main form whose buttons are bound to actions once they are registered.
    /// </summary>
    public abstract class ToadToolStrip : ToolStrip
    {
        public abstract void BindActions();
    }
}
