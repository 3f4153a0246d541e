/*
 * Builds one line of display output from a list of text, signal and cycle items, and can run only
 * while its signal flow graph is active in the datapath. Each item is stored with the number base
 * that was current when it was added, and Execute applies that base before showing the item.
 */
using System.Collections.Generic;
using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    class DisplayDirective: IDirective
    {
        private readonly Symid id;
        private readonly Symid sfg;
        private readonly Datapath datapath;
        private readonly List<AbstractDisplay> displayList;
        /// <summary>
        /// Parallel to displayList: entry i is the base for item i, so both lists must always grow
        /// together.
        /// </summary>
        private readonly List<int> currentBase;

        /// <summary>
        /// Changing Base affects only items added afterwards, since items already added keep the
        /// base recorded for them.
        /// </summary>
        public int Base 
        {
            get { return defaultBase; }
            set { defaultBase = value; }
        }
        private int defaultBase = 16;

        public DisplayDirective(Symid id, Symid sfg, Datapath datapath)
        {
            this.id = id;
            this.sfg = sfg;
            this.datapath = datapath;

            displayList = new List<AbstractDisplay>();
            currentBase = new List<int>();
        }

        public void AddString(string str)
        {
            displayList.Add(new StringDisplay(str));
            currentBase.Add(defaultBase);
        }

        public void AddVariable(AbstractSignal signal)
        {
            displayList.Add(new SignalDisplay(signal));
            currentBase.Add(defaultBase);
        }

        public void AddCycle()
        {
            displayList.Add(new CycleDisplay());
            currentBase.Add(defaultBase);
        }

        public void Execute(long g, StringBuilder buffer)
        {
            for (var i = 0; i < displayList.Count; ++i)
            {
                var display = displayList[i];
                display.SetBase(currentBase[i]);
                display.Show(g, buffer);
            }
            buffer.AppendLine();
        }

        public bool CanExecute()
        {
            if (datapath.IsSignalFlowGraphActive(sfg))
                return true;
            return false;
        }
    }
}
