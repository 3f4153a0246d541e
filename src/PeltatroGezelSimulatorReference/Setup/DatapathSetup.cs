/*
 * Builds the simulator's runtime datapaths from the parsed model and registers every port, signal
 * and register in the Simulation's tables. setupDatapath first builds child datapaths recursively
 * and sets up child IP blocks, then builds the parent. That way the parent's nets and child list,
 * wired at the end, find the children's signals and runtime objects already in sim.signals,
 * sim.datapaths and sim.IpBlocks. Signals are created before tracers, nets and SFG expressions
 * because those look signals up by id. Datapaths outside the system are skipped, and each datapath
 * is built once however many parents reference it.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Math;

using Peltatro.Gezel.Simulator.Reference.Setup;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
    public class DatapathSetup
    {
        private static void setupDatapath(Simulation sim, Model.Datapath datapath, Model.Model model)
        {
            if (!datapath.InSystem) return;

            // Stops a second build when a datapath was already reached as a child or earlier in
            // setupDatapaths' loop; the entry is added only after the children below are built.
            if (sim.datapaths.ContainsKey(datapath.Id)) return;

            foreach (string childRef in datapath.ChildDatapathRefs.Keys)
            {
                if (model.Datapaths.ContainsKey(childRef))
                {
                    setupDatapath(sim, model.Datapaths[childRef], model);
                }
                else if (model.IPBlocks.ContainsKey(childRef))
                {
                    // The attach region at the end reads sim.IpBlocks by this block's id, so the
                    // block must be registered there by then.
                    IpBlockSetup.setupIpBlock(sim, model.IPBlocks[childRef], model);
                }
                else
                {
                    //Note: This error should have been caught by the parser.
                    string t_exception_text = string.Format("Simulation Setup: Failed to find child datapath or IP block '{0}' of '{1}' in datapath registry.", childRef, datapath.LocalName);
                    // A child name that is neither a datapath nor an IP block stops setup.
                    throw new System.Collections.Generic.KeyNotFoundException(t_exception_text);
                }
            }

#region Create a new datapath and add it to the list of simulated datapaths

            long dp_id = datapath.Id;
            Peltatro.Gezel.Simulator.Reference.Datapath runtimeDatapath = new Peltatro.Gezel.Simulator.Reference.Datapath(dp_id, datapath.Name);
            // Set before any signal is created, since signals receive this context.
            runtimeDatapath.datapathContext.Simulation = sim;
            sim.datapaths.Add(dp_id, runtimeDatapath);

#endregion

#region Instantiate the input ports

            foreach (Peltatro.Gezel.Model.InPort port in datapath.InPorts.Values)
            {
                long sigid = port.Id;
                InputSignal sig = new InputSignal(sigid, port.Width, (port.Signed) ? 1 : 0, port.Name);
                // The indexer replaces any earlier signal stored under the same id.
                sim.signals[sigid] = sig;
                runtimeDatapath.appendInput(sig);
            }

#endregion

#region Instantiate the output ports

            foreach (Peltatro.Gezel.Model.OutPort port in datapath.OutPorts.Values)
            {
                long sigid = port.Id;
                OutputSignal sig = new OutputSignal(sim, runtimeDatapath.datapathContext, sigid, port.Width, (port.Signed) ? 1 : 0, port.Name);
                sim.signals[sigid] = sig;
                runtimeDatapath.appendOutput(sig);
            }

#endregion

#region Instantiate the as-signals

            foreach (Peltatro.Gezel.Model.Signal signal in datapath.Signals.Values)
            {
                Signal sig = new Signal(sim, runtimeDatapath.datapathContext, signal.Id, signal.Width, signal.Signed ? 1 : 0, signal.Name, true);
                sim.signals[signal.Id] = sig;
            }

#endregion

#region Instantiate the registers

            foreach (Peltatro.Gezel.Model.Register reg in datapath.Registers.Values)
            {
                RegisterSignal sig = new RegisterSignal(sim, runtimeDatapath.datapathContext, reg.Id, reg.Width, reg.Signed ? 1 : 0, reg.Name);
                sim.signals[reg.Id] = sig;
                // Registers also get their names recorded by id, as SFGs do below.
                sim.symbolNames[reg.Id] = reg.Name;
                runtimeDatapath.appendRegister(sig);
            }

#endregion

#region Instantiate the luts

            foreach (Peltatro.Gezel.Model.LookupTable lut in datapath.LookupTables.Values)
            {
                // Lookup tables are stored as model objects by id; no runtime signal is made for
                // them.
                sim.lookupTables[lut.Id] = lut;
            }

#endregion

#region Prepare the tracers

            foreach (Peltatro.Gezel.Model.SignalTrace tracer in datapath.Tracers)
            {
                Peltatro.Gezel.Model.Expression t_exp = tracer.Expression;
                // NOSYMBOL is the target because a tracer belongs to no SFG.
                ExpressionSetup.setupExpression(sim, t_exp,
                    Symid.NOSYMBOL, runtimeDatapath, datapath);

                // An identifier resolves through getRefId to its declared signal; any other
                // expression is looked up under its own id, so setupExpression must have
                // registered a signal there.
                long refId = t_exp.ExpressionType != Peltatro.Gezel.Model.ExpressionType.Identifier ?
                    t_exp.Id : SimulationSetup.getRefId(datapath, t_exp as Peltatro.Gezel.Model.LeafExpression);

                sim.tracers[tracer.Id] = new TracerBlock(tracer.Filename, sim.signals[refId]);
            }

#endregion

#region Prepare the datapath nets

            foreach (Peltatro.Gezel.Model.Datapath.Net net in datapath.Nets)
            {
                // Both ends must already exist; ports of child datapaths are there because
                // children were built at the top.
                if (!sim.signals.ContainsKey(net.InPort.Id))
                {
                    string t_exception_text = string.Format("Simulation Setup: Could not find input signal '{0}' (id: '{1}') during setup of parent-child (parent: '{2}').", net.InPort.LocalName, net.InPort.Id, datapath.LocalName);
                    throw new System.Collections.Generic.KeyNotFoundException(t_exception_text);
                }

                if (!sim.signals.ContainsKey(net.OutPort.Id))
                {
                    string t_exception_text = string.Format("Simulation Setup: Could not find output signal '{0}' (id: '{1}') during setup of parent-child (parent: '{2}').", net.OutPort.LocalName, net.OutPort.Id, datapath.LocalName);
                    throw new System.Collections.Generic.KeyNotFoundException(t_exception_text);
                }
 
                // The in-port signal takes the out-port signal as its driver.
                sim.signals[net.InPort.Id].defineDriver(sim.signals[net.OutPort.Id]);
            }

#endregion

#region Prepare the SFGs

            foreach (Peltatro.Gezel.Model.SignalFlowGraph sfg in datapath.SignalFlowGraphs.Values)
            {
                long toId = sfg.Id;

                // An SFG may carry its own signal, which is created before its expressions are set
                // up.
                if (sfg.Signal != null)
                {
                    Signal sig = new Signal(sim, runtimeDatapath.datapathContext, sfg.Signal.Id, sfg.Signal.Width,
                        sfg.Signal.Signed ? 1 : 0, sfg.Signal.Name, true);
                    sim.signals[sfg.Signal.Id] = sig;
                }

                sim.symbolNames[toId] = sfg.Name;

                foreach (Peltatro.Gezel.Model.Expression exp in sfg.Expressions)
                {
                    // Each expression is set up with the SFG's id as its target.
                    ExpressionSetup.setupExpression(sim, exp, toId, runtimeDatapath, datapath);
                }
            }

#endregion

#region Add child datapaths and updated signals

            // Second pass over the children, now that all of them exist, to attach them to the
            // parent.
            foreach (string childRef in datapath.ChildDatapathRefs.Keys)
            {
                if (model.Datapaths.ContainsKey(childRef))
                {
                    long childId = model.Datapaths[childRef].Id;
                    // Every child datapath must have been built at the top, which needs it to be
                    // in the system; otherwise this lookup throws.
                    runtimeDatapath.appendChildDatapath(sim.datapaths[childId]);
                }
                else if (model.IPBlocks.ContainsKey(childRef))
                {
                    long childId = model.IPBlocks[childRef].Id;
                    runtimeDatapath.appendChildIpBlock(sim.IpBlocks[childId]);
                }
                else
                {
                    //Note: This error should have been caught by the parser.
                    string t_exception_text = string.Format("Simulation Setup: Failed to find child datapath or IP block '{0}' of '{1}' in datapath registry.", childRef, datapath.LocalName);
                    throw new System.Collections.Generic.KeyNotFoundException(t_exception_text);
                }
            }
            
#endregion

        }

        /// <summary>
        /// Builds every datapath in the model; ones already built as children are skipped by the
        /// guard in setupDatapath.
        /// </summary>
        internal static void setupDatapaths(Simulation sim, Model.Model model)
        {
            foreach (var datapath in model.Datapaths.Values)
                setupDatapath(sim, datapath, model);
        }
    }
}
