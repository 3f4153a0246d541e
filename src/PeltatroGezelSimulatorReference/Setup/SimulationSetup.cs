/*
 * Turns a model description into a ready simulation: the text is parsed, the model is verified,
 * and then constants, IP blocks, datapaths, the controller and the system nets are added to the
 * simulation in that order. Parse or verification errors are written to standard error and end the
 * process with exit code 1. Warnings are printed and setup goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
    public static class SimulationSetup
    {
        public static void SetupFromFile(Simulation sim, string description, string fileName)
        {
            var parseErrors = new List<ParseError>();

            var model = ParseModel.Parse(ref parseErrors, description, fileName);

            if (parseErrors.Count > 0)
            {
                Console.Error.WriteLine("Simulation was aborted because of these parse error(s):");
                foreach (var parseError in parseErrors)
                {
                    Console.Error.WriteLine();
                    Console.Error.WriteLine(parseError);
                }
                // Exit ends the process here, so setup never runs on a model with parse errors.
                Environment.Exit(1);
            }

            // Both lists start null and their Count is read right after Verify, so Verify must
            // assign them.
            List<VerificationError> verificationErrors = null;
            List<VerificationWarning> verificationWarnings = null;

            model.Verify(ref verificationErrors, ref verificationWarnings);

            if (verificationErrors.Count > 0)
            {
                Console.Error.WriteLine("Simulation was aborted because of the these verification error(s):");
                foreach (var verificationError in verificationErrors)
                {
                    Console.Error.WriteLine();
                    Console.Error.WriteLine(verificationError);
                }
                Environment.Exit(1);
            }

            if (verificationWarnings.Count > 0)
            {
                Console.Error.WriteLine("The following warning(s) was detected during verification:");
                foreach (var verificationWarning in verificationWarnings)
                {
                    Console.Error.WriteLine();
                    Console.Error.WriteLine(verificationWarning);
                }
            }

            SetupFromModel(sim, model);
        }

        /// <summary>
        /// setupSystems comes last because it reads port signals from sim.signals by id, so the
        /// earlier steps must have registered them.
        /// </summary>
        public static void SetupFromModel(Simulation sim, Model.Model model)
        {
            setupConstants(sim, model);

            IpBlockSetup.setupIpBlocks(sim, model);

            DatapathSetup.setupDatapaths(sim, model);

            ControllerSetup.setupController(sim, model);
            
            setupSystems(sim, model);
        }

        private static void setupConstants(Simulation sim, Model.Model model)
        {
            foreach (var constant in model.Constants.Values)
            {
                var constantSignal = new ConstantSignal(constant.Id, constant.IntegerValue);
                sim.signals.Add(constant.Id, constantSignal);
            }
        }

        private static void setupSystems(Simulation sim, Model.Model model)
        {
            foreach (var system in model.Systems.Values)
            {
                foreach (var stimulus in system.Stimuli.Values)
                {
                    var sigFile = new FileSignal(stimulus.Id, stimulus.Filename, stimulus.Name);
                    // Each stimulus is stored before the nets are walked, so a net naming it can
                    // find its FileSignal.
                    sim.signals[stimulus.Id] = sigFile;
                }

                foreach (var net in system.Nets.Values)
                {
                    foreach (var inport in net.InPorts)
                    {
                        // A net's stimulus takes precedence: when it is set, each in-port is
                        // driven by the file signal and the net's out-port is not used as a
                        // driver.
                        if (net.Stimulus != null)
                        {
                            sim.signals[inport.Id].defineDriver(sim.signals[net.Stimulus.Id]);
                        }
                        else
                        {
                            sim.signals[inport.Id].defineDriver(sim.signals[net.OutPort.Id]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Resolves a name to an id by checking, in order, in-ports, out-ports, registers, signals,
        /// lookup tables, model constants and then signals declared inside signal flow graphs. The
        /// first match wins, so a name that is both a register and a constant gives the register's
        /// id.
        /// </summary>
        internal static int getRefId(Model.Datapath datapath, LeafExpression identifierExpr)
        {
            if (datapath.InPorts.ContainsKey(identifierExpr.Value))
                return datapath.InPorts[identifierExpr.Value].Id;
            if (datapath.OutPorts.ContainsKey(identifierExpr.Value))
                return datapath.OutPorts[identifierExpr.Value].Id;
            if (datapath.Registers.ContainsKey(identifierExpr.Value))
                return datapath.Registers[identifierExpr.Value].Id;
            if (datapath.Signals.ContainsKey(identifierExpr.Value))
                return datapath.Signals[identifierExpr.Value].Id;
            if (datapath.LookupTables.ContainsKey(identifierExpr.Value))
                return datapath.LookupTables[identifierExpr.Value].Id;
            if (datapath.Model.Constants.ContainsKey(identifierExpr.Value))
                return datapath.Model.Constants[identifierExpr.Value].Id;
            foreach (var signalFlowGraph in datapath.SignalFlowGraphs.Values)
            {
                if (signalFlowGraph.Signal != null && signalFlowGraph.Signal.LocalName == identifierExpr.Value)
                    return signalFlowGraph.Signal.Id;
            }
            // Reached only when no scope holds the name.
            throw new System.IO.InvalidDataException();
        }
    }
}
