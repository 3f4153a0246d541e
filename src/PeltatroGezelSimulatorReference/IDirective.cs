using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// A $display or $finish of an sfg; executed in the cycles in which its sfg is active.
    /// </summary>
    interface IDirective
    {
        void AddString(string str);
        void AddVariable(AbstractSignal signal);
        void AddCycle();
        bool CanExecute();
        void Execute(long g, StringBuilder buffer);
    }
}
