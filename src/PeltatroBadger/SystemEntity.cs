/*
 * Abstract base that turns a Gezel system's nets and datapath references into VHDL entity content.
 * CreateSignals sorts each net: one with no driver goes to the unconnected-output hook, one with
 * no reader goes to the unconnected-input hook, and any other becomes an internal signal.
 * CreateComponentDeclarations and CreatePortMaps walk the same reference names and resolve each
 * one to a datapath or IP block held in the context. A subclass calls CreateSignals first, so that
 * hook-created ports exist before the declarations and port maps.
 * CreateClockAndResetGenerationProcess adds timed reset and clock processes built from wait
 * statements and delayed assignments.
 */
using System;
using System.Collections.Generic;

//Gezel Model
using Peltatro.Gezel.Model;

//Vhdl
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Operators;

using Peltatro.Badger.Predefined;
using Signal = Peltatro.Badger.Vhdl.Signal;
using BinaryExpression = Peltatro.Badger.Vhdl.Expressions.BinaryExpression;

namespace Peltatro.Badger
{
    public abstract class SystemEntity : Entity
    {
        protected ConversionContext context;
        protected Model model;
        protected system system;

        protected abstract void OnUnconnectedInputNetFound(system.Net net);

        protected abstract void OnUnconnectedOutputNetFound(system.Net net);

        /// <summary>
        /// The entity takes the system's LocalName as its VHDL name.
        /// </summary>
        public SystemEntity(ConversionContext context, Model model, system system) : base(system.LocalName) { this.context = context; this.model = model; this.system = system; }

        protected void CreateSignals()
        {
            foreach (system.Net net in system.Nets.Values)
            {
                // The driver check comes first, so a net with neither a driver nor any reader goes
                // only to the unconnected-output hook.
                if (net.OutPort == null)
                {
                    Console.ForegroundColor = ConsoleColor.Cyan;
                    Console.WriteLine("un-bound output found for net: " + net.LocalName);
                    Console.ResetColor();
                    OnUnconnectedOutputNetFound(net);
                    continue;
                }


                // The width starts at the driver's width and grows to the widest reader. For
                // example, a driver of 8 with readers of 4 and 16 gives 16 and a std_logic_vector
                // of 16. Signedness comes from the first in port.
                int width = net.OutPort.Width;

                if (net.InPorts.Count == 0)
                {
                    Console.ForegroundColor = ConsoleColor.Cyan;
                    Console.WriteLine("un-bound input found for net: " + net.LocalName);
                    Console.ResetColor();
                    OnUnconnectedInputNetFound(net);
                    continue;
                }
                

                foreach (InPort port in net.InPorts)
                    if (port.Width > width)
                        width = port.Width;


                Peltatro.Badger.Vhdl.Types.Type type = width != 1 ? (Peltatro.Badger.Vhdl.Types.Type)(new StdLogicVector(width)) : new StdLogic();
                Signal signal = new Signal(type, new GezelType(net.InPorts[0].Signed, width), net.LocalName);
                signal.Type = type;
                AddSignal(signal);
                AddDeclarativeItem(signal);
            }
        }

        /// <summary>
        /// Maps width 1 to std_logic and any other width to a std_logic_vector of that width.
        /// </summary>
        private Peltatro.Badger.Vhdl.Types.Type getType(int width) { return width != 1 ? (Peltatro.Badger.Vhdl.Types.Type)(new StdLogicVector(width)) : new StdLogic(); }

        protected void CreateComponentDeclarations(Signal clock, Signal reset)
        {
            // Each reference name is looked up first among datapaths and then among IP blocks. A
            // name found in neither throws VhdlModelException.
            string[] names = system.GetDatapathReferenceNamed();
            foreach (string name in names)
            {
                ComponentDeclaration componentDeclaration = null;

                if (context.Datapaths.ContainsKey(name))
                    componentDeclaration = context.Datapaths[name].GetDeclaration();
                else if (context.IpBlocks.ContainsKey(name))
                    componentDeclaration = context.IpBlocks[name];

                if(componentDeclaration == null)
                {
                    string message = String.Format("Failed to locate datapath or IP block '{0}' in model", name);
                    throw new VhdlModelException(message);
                }

                // CompareTo yields a bool here. An equal declaration already among the declarative
                // items suppresses the new one, so two references to one datapath produce a single
                // component declaration.
                bool mayInclude = true;
                foreach(IDeclarativeItem item in DeclarativeItems)
                    if ((item is ComponentDeclaration) && ((ComponentDeclaration)item).CompareTo(componentDeclaration))
                        mayInclude = false;

                if (mayInclude)
                    AddDeclarativeItem(componentDeclaration);
            }
        }

        protected void CreatePortMaps(Signal clock, Signal reset)
        {
            // Nets are classified before mapping only so that they can be reported once all port
            // maps are added.
            List<system.Net> unreadNets = new List<system.Net>();
            List<system.Net> undrivenNets = new List<system.Net>();
            foreach (system.Net net in system.Nets.Values)
            {
                if (net.InPorts.Count == 0)
                    unreadNets.Add(net);
                if (net.OutPort == null)
                    undrivenNets.Add(net);
            }



            string[] names = system.GetDatapathReferenceNamed();
            foreach (string name in names)
            {
                bool isDatapath = context.Datapaths.ContainsKey(name);
                bool isIpBlock = context.IpBlocks.ContainsKey(name);

                ComponentDeclaration cdecl = isDatapath ? context.Datapaths[name].GetDeclaration() : isIpBlock ? context.IpBlocks[name] : null;
                // The label is built from the reference name, so "alu" gives "label_alu". The
                // component name comes from the resolved declaration.
                PortMap portMap = new PortMap("label_" + name, cdecl.Name);

                // Entry i of the binding list binds the declaration's port at position i. For
                // example, a datapath with 5 ports maps positions 0 to 2 in this loop and its
                // clock and reset below. Named bindings are replaced by the LocalName of their
                // entry in PortConnections.
                string[] portConnectionNames = system.GetPositionalBindingList(name);
                // A datapath's last two ports are clock and reset, which are bound by name below
                // rather than positionally; an IP block has neither.
                for (int i = 0; i < cdecl.Count - (isDatapath ? 2 : 0); i++)
                {
                    // A port bound to nothing (past the end of the list, or null in it) is mapped to open.
                    string binding = i < portConnectionNames.Length ? portConnectionNames[i] : null;
                    portMap.Add(cdecl.PortNameAtPosition(i), binding == null ? "open" : system.PortConnections[binding].LocalName);
                }

                if (isDatapath)
                {
                    // The clock is bound to the configured ClockName string, and the reset to the
                    // name of the reset argument.
                    portMap.Add(context.Datapaths[name].ClockPort.Name, context.Configuration.ClockName);
                    portMap.Add(context.Datapaths[name].ResetPort.Name, reset.Name);
                }
   
                AddPortMap(portMap);
            }




            // Nets that drive no in port, with their source, then nets that nothing drives.
            if (unreadNets.Count > 0)
            {
                Console.WriteLine("No definers found for nets:");
                foreach (system.Net net in unreadNets)
                {
                    string text = String.Format("\t{0} source: {1}", net.LocalName, net.OutPort);
                    Console.WriteLine(text);
                }
            }


            if (undrivenNets.Count > 0)
            {
                Console.WriteLine("No sources found for nets:");
                foreach (system.Net net in undrivenNets)
                    Console.WriteLine("\t" + net.LocalName);
            }
        }

        protected void CreateClockAndResetGenerationProcess(Signal clock, Signal reset)
        {
            //Create a statement for reset generation.
            Process resetGenerationProcess = new Process("reset_generation", this);
            // Reset is driven to 1, held through a wait of 50, and then driven to 0. The last
            // WaitStatement is built with no duration.
            resetGenerationProcess.Statements.Add(new SignalAssignmentStatement(reset, new ConstantExpression(resetGenerationProcess.Statements, "1", new StdLogic(), null)));
            resetGenerationProcess.Statements.Add(new WaitStatement(50));
            resetGenerationProcess.Statements.Add(new SignalAssignmentStatement(reset, new ConstantExpression(resetGenerationProcess.Statements, "0", new StdLogic(), null)));
            resetGenerationProcess.Statements.Add(new WaitStatement());
            AddProcess(resetGenerationProcess);

            //Create the clock generation process.
            Process clockGenerationProcess = new Process("clock_generation", this);
            // The process assigns the same clock it is sensitive to, so each assignment triggers
            // the next. After a rising edge (an event with clock equal to '1') it schedules 0, and
            // otherwise it schedules 1. Both assignments carry 25 as their last argument.
            clockGenerationProcess.AddSignalToSensitivityList(clock);

            IfStatement ifStatement = new IfStatement();

            BinaryExpression equals = new BinaryExpression(resetGenerationProcess.Statements, BinaryOperators.Equals,
                                                            new SignalReferenceExpression(resetGenerationProcess.Statements, clock),
                                                            new ConstantExpression(resetGenerationProcess.Statements, "'1'", new StdLogic(), null),
                                                            new Peltatro.Badger.Vhdl.Types.Boolean(), null);


            AttributeExpression eventAttrib = new AttributeExpression(resetGenerationProcess.Statements, clock.EventAttribute);

            BinaryExpression and = new BinaryExpression(resetGenerationProcess.Statements, BinaryOperators.And, eventAttrib, equals, new Peltatro.Badger.Vhdl.Types.Boolean(), null);

            ifStatement.Condition = and;

            ifStatement.TrueStatements.Add(new SignalAssignmentStatement(clock, new ConstantExpression(ifStatement.TrueStatements, "0", new StdLogic(), null), 25));
            ifStatement.FalseStatements.Add(new SignalAssignmentStatement(clock, new ConstantExpression(ifStatement.FalseStatements, "1", new StdLogic(), null), 25));
            clockGenerationProcess.Statements.Add(ifStatement);

            AddProcess(clockGenerationProcess);
        }
    }
}
