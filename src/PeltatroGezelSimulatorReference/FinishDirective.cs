/*
 * Ends the simulation: once its signal flow graph is active, Execute writes a finish message to
 * the buffer and calls Finish on the simulation. It carries no display items, so the text, signal
 * and cycle add methods all throw NotSupportedException.
 */
using System;
using System.Text;

namespace Peltatro.Gezel.Simulator.Reference
{
    class FinishDirective: IDirective
    {
        private readonly Symid id;
        private readonly Symid sfg;
        private readonly Datapath datapath;
        private readonly Simulation simulation;

        public FinishDirective(Simulation sim,Symid id, Symid sfg, Datapath datapath)
        {
            this.simulation = sim;
            this.id = id;
            this.sfg = sfg;
            this.datapath = datapath;
        }

        public void AddString(string str)
        {
            throw new NotSupportedException();
        }

        public void AddVariable(AbstractSignal signal)
        {
            throw new NotSupportedException();
        }

        public bool CanExecute()
        {
            if (datapath.IsSignalFlowGraphActive(sfg))
                return true;
            return false;
        }

        /// <summary>
        /// Execute does not check the graph itself, so CanExecute must be consulted first.
        /// </summary>
        public void Execute(long g, StringBuilder buffer)
        {
            buffer.AppendLine("finish reached !");
            simulation.Finish();
        }

        public void AddCycle()
        {
            throw new NotSupportedException();
        }
    }
}
