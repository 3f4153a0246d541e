/*
 * Works out, for one signal and the current control step, which of its registered definers
 * applies, and caches the answer per control step. NewDefiner records one definer per signal flow
 * graph. ComputeCurrentDefiner and HasDefiner ask DatapathContext.Lookup which of those graphs is
 * active and share one 32-slot cache, so a successful call to either fills the slot the other then
 * reads. ComputeCurrentDefiner throws when no graph or several graphs are active; HasDefiner
 * returns false when none is active and throws when several are.
 */
using System;
using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    class SignalContext
    {
        /// <summary>
        /// The mask must stay cacheSize - 1 for the power-of-two indexing; control steps 32 apart
        /// share a slot.
        /// </summary>
        private const int cacheSize = 32;
        private const int cacheBitsMask = 31;

        /// <summary>
        /// Supplies the current control step and the active-graph lookup; Lookup reads its
        /// Datapath, so that must be set before any query.
        /// </summary>
        private DatapathContext datapathContext;
        private readonly Symid leftSignalId;
        /// <summary>
        /// Kept in registration order, which is the order Lookup scans; definingSignals maps each
        /// of these graphs to its definer.
        /// </summary>
        private readonly List<Symid> definingSignalFlowGraphs;
        private readonly Dictionary<Symid, AbstractSignal> definingSignals;
        private readonly Simulation simulation;
        /// <summary>
        /// Slot i tags which control step the definer in definingSignalCache[i] belongs to; the two
        /// arrays are always written together.
        /// </summary>
        private readonly int[] controlStepCache;
        private readonly AbstractSignal[] definingSignalCache;

        public SignalContext(Simulation sim, DatapathContext datapathContext, Symid leftSignal)
        {
            this.simulation = sim;
            this.datapathContext = datapathContext;
            leftSignalId = leftSignal;
            definingSignalFlowGraphs = new List<Symid>();
            definingSignals = new Dictionary<Symid, AbstractSignal>();
            controlStepCache = new int[cacheSize];
            // A starting tag of -1 never matches a non-negative control step, so every slot begins
            // as a miss.
            for (int i = 0; i < controlStepCache.Length; ++i)
                controlStepCache[i] = -1;
            definingSignalCache = new AbstractSignal[cacheSize];
        }

        /// <summary>
        /// A duplicate graph throws before either collection changes, so the list and the
        /// dictionary keep the same keys.
        /// </summary>
        internal void NewDefiner(Symid sfgId, AbstractSignal definer)
        {
            // Each signal flow graph may assign this signal only once.
            if (definingSignalFlowGraphs.Contains(sfgId))
            {
                throw new ApplicationException("multiple assignment in same sfg");
            }
            definingSignalFlowGraphs.Add(sfgId);
            definingSignals[sfgId] = definer;
        }

        public AbstractSignal ComputeCurrentDefiner()
	    {
            // For example, step 37 maps to slot 37 & 31 = 5; if slot 5 still holds step 5, that is
            // a miss and the lookup below overwrites it with 37.
            var controlStep = datapathContext.CurrentControlStep;
            // A slot counts as a hit only when it stores exactly this control step, so a step that
            // maps to a reused slot forces a new lookup.
            if (this.controlStepCache[controlStep & cacheBitsMask] != controlStep)
            {
                Symid foundId;
                var lookupResult = datapathContext.Lookup(definingSignalFlowGraphs, out foundId);
                if (lookupResult == DatapathContext.LookupResult.Single)
                {
                    // foundId comes from definingSignalFlowGraphs, so it is always a key of
                    // definingSignals.
                    var foundDefiner = definingSignals[foundId];
                    definingSignalCache[controlStep & cacheBitsMask] = foundDefiner;
                    // Tagging the slot lets later calls in this step return the definer without
                    // another lookup.
                    this.controlStepCache[controlStep & cacheBitsMask] = datapathContext.CurrentControlStep;
                    return foundDefiner;
                }
                else 
                {
                    // Failed lookups are not cached, so every call during such a step repeats the
                    // lookup and throws again.
                    if (lookupResult == DatapathContext.LookupResult.Multiple)
                    {
                        throw new SignalDefinerException(
                            String.Format("Multiple definitions of signal '{0}' in current simulation cycle", 
                                simulation.signals[leftSignalId].Name));
                    }
                    else if (lookupResult == DatapathContext.LookupResult.None)
                    {
                        throw new SignalDefinerException(
                            String.Format("No definition of signal '{0}' in current simulation cycle", 
                                simulation.signals[leftSignalId].Name));
                    }
                    else
                        throw new ApplicationException();
                }
            }
            else
            {
                // A hit returns the definer chosen earlier for this same control step.
                return this.definingSignalCache[controlStep & cacheBitsMask];
            }
    	}

        /// <summary>
        /// Unlike ComputeCurrentDefiner, no active graph gives false instead of an exception;
        /// several active graphs still throw.
        /// </summary>
        public bool HasDefiner()
        {
            var controlStep = datapathContext.CurrentControlStep;
            if (this.controlStepCache[controlStep & cacheBitsMask] != controlStep)
            {
                Symid foundId;
                var lookupResult = datapathContext.Lookup(definingSignalFlowGraphs, out foundId);
                if (lookupResult == DatapathContext.LookupResult.Single)
                {
                    // Filling the cache here means a following ComputeCurrentDefiner in the same
                    // step hits.
                    var foundDefiner = definingSignals[foundId];
                    definingSignalCache[controlStep & cacheBitsMask] = foundDefiner;
                    this.controlStepCache[controlStep & cacheBitsMask] = datapathContext.CurrentControlStep;
                    return true;
                }
                else 
                {
                    if (lookupResult == DatapathContext.LookupResult.Multiple)
                        throw new SignalDefinerException(
                            String.Format("Multiple definitions of signal '{0}' in current simulation cycle",
                                simulation.signals[leftSignalId].Name));
                    else if (lookupResult == DatapathContext.LookupResult.None)
                        return false;
                    else
                        return false;
                }
            }
            else
            {
                // A cache hit means the definer was found before, so true holds without a lookup.
                return true;
            }
        } 
    }
}
