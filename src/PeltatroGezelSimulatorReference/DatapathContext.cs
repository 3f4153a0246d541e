/*
 * Holds the simulation, datapath and signal flow graph that evaluation works against, and picks
 * the one active signal flow graph from a list.
 */
using System;
using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    class DatapathContext
    {
        public enum LookupResult
        {
            Single,
            Multiple,
            None
        }        

        internal Simulation Simulation;
        internal Symid Sfg;
        internal Datapath Datapath;
        internal long currentGeneration = 0;

        public int CurrentControlStep
        {
            get { return Simulation.CurrentControlstep; }
        }

        /// <summary>
        /// Finds the first active graph, then scans only the later entries for a second one. For
        /// [a, b, c] with just b active, the result is Single with b. With b and c both active it
        /// is Multiple, and an empty list gives None. The out id is NOSYMBOL unless the result is
        /// Single.
        /// </summary>
        public LookupResult Lookup(List<Symid> SignalFlowGraphs, out Symid foundSignalFlowGraphId) {
            for (var idx = 0; idx < SignalFlowGraphs.Count; idx++)
            {
                if (Datapath.IsSignalFlowGraphActive(SignalFlowGraphs[idx]))
                {
                    for (var idx2 = (idx + 1); idx2 < SignalFlowGraphs.Count; idx2++)
                    {
                        if (Datapath.IsSignalFlowGraphActive(SignalFlowGraphs[idx2]))
                        {
                            foundSignalFlowGraphId = Symid.NOSYMBOL;
                            return LookupResult.Multiple;
                        }
                    }

                    foundSignalFlowGraphId = SignalFlowGraphs[idx];
                    return LookupResult.Single;
                }
            }
            foundSignalFlowGraphId = Symid.NOSYMBOL;
            return LookupResult.None;
        }
    }
}
