/*
 * Turns a datapath that has exactly one signal flow graph into VHDL with fixed behaviour. Convert
 * adds a register update process when registers exist and a combinational process that holds the
 * graph's converted statements. Ahead of those statements it puts a default assignment for every
 * written signal. Its sensitivity list is built from the signals read. When display directives are
 * converted, the graph's display statements go into the display process that the base constructor
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Predefined;
using Peltatro.Badger.Vhdl.Types;
using TypeConstants = Peltatro.Badger.Vhdl.Types.Types;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;

namespace Peltatro.Badger
{
    public class HardwiredEntity : ConversionEntity
    {
        private Process combinatorialProcess;
        private Process registerUpdateProcess;

        public HardwiredEntity(ConversionContext conversionContext, Controller controller)
            : base(conversionContext, controller)
        {
        }

        public override void Resolve()
        {
            base.Resolve();
        }

        public override void Convert()
        {

            // With no registers no update process is created, and registerUpdateProcess stays
            // null.
            if (Registers.Count > 0)
            {
                registerUpdateProcess = RegisterUpdateProcess.Get(this);
                AddProcess(registerUpdateProcess);
            }

            List<Peltatro.Badger.Vhdl.Signal> signalsWritten = new List<Peltatro.Badger.Vhdl.Signal>();
            List<Peltatro.Badger.Vhdl.Signal> signalsRead = new List<Peltatro.Badger.Vhdl.Signal>();

            combinatorialProcess = new Process("dp_combinatorial", this);
            AddProcess(combinatorialProcess);

            // A hardwired datapath runs a single graph all the time, so zero graphs or more than
            // one are rejected before any statements are copied.
            if (this.ConvertedSignalFlowGraphExpressions.Count != 1)
            {
                string msg = "Unexpected number of signal flow graphs. Expected 1 found {0}.";
                throw new Exception(string.Format(msg, this.ConvertedSignalFlowGraphExpressions.Count));
            }

            foreach (ExpressionConverter converter in this.ConvertedSignalFlowGraphExpressions.Values)
            {
                // copy statements into process
                converter.Statements.CopyTo(combinatorialProcess.Statements);

                // Signals the converter created while translating expressions are declared on the
                // entity here, not in the constructor.
                foreach (Peltatro.Badger.Vhdl.Signal s in converter.SignalsCreated)
                {
                    this.AddSignal(s);
                    this.AddDeclarativeItem(s);
                }

                // Written and read signals are merged without duplicates, so each signal gets one
                // default assignment and one sensitivity entry.
                foreach (Peltatro.Badger.Vhdl.Signal s in converter.SignalsWritten)
                {
                    if (!signalsWritten.Contains(s))
                        signalsWritten.Add(s);
                }
                foreach (Peltatro.Badger.Vhdl.Signal s in converter.SignalsRead)
                {
                    if (!signalsRead.Contains(s))
                        signalsRead.Add(s);
                }

                // Constants the converter produced are declared local to the combinational
                // process.
                foreach (ConstantDeclaration constant in converter.Constants)
                {
                    combinatorialProcess.AddDeclarativeItem(constant);
                }

                combinatorialProcess.Statements.InsertFirst(new Comment(
                         "initialize signals written in this process"));
            }

            // Every written signal gets a default at the top of the process, so each path through
            // the process assigns it. A register's next value defaults to its current value, so it
            // holds unless the graph assigns it; any other signal is cleared. Each InsertFirst
            // puts its statement at the very front, so the last signal written ends up first.
            foreach (Peltatro.Badger.Vhdl.Signal s in signalsWritten)
            {
                if (s is RegisterSignal)
                {
                    RegisterSignal rs = s as RegisterSignal;
                    SignalAssignmentStatement assignmentStatement = new SignalAssignmentStatement(rs.Register.WriteSignal,
                        new SignalReferenceExpression(combinatorialProcess.Statements, rs.Register.ReadSignal));

                    combinatorialProcess.Statements.InsertFirst(assignmentStatement);
                }
                else
                {

                    combinatorialProcess.Statements.InsertFirst(ClearSignalStatement.Get(s, combinatorialProcess.Statements));
                }
            }

            // A process that reads no signals would have an empty sensitivity list, so the clock
            // port is used instead.
            if (signalsRead.Count == 0)
            {
                combinatorialProcess.AddSignalToSensitivityList(this.ClockPort);
            }
            else
            {
                foreach (Peltatro.Badger.Vhdl.Signal s in signalsRead)
                {
                    combinatorialProcess.AddSignalToSensitivityList(s);
                }
            }

            // if display directives should be converted
            if (this.ConversionContext.Configuration.ConvertDisplayDirectives)
            {
                setupDisplayProcess();
            }
        }

        /// <summary>
        /// Assigns the display statements generated during left hand side coverison to the 
        /// display process
        /// </summary>
        private void setupDisplayProcess()
        {
            System.Diagnostics.Debug.Assert(this.ConvertedSignalFlowGraphExpressions.Count == 1);

            foreach (ExpressionConverter converter in this.ConvertedSignalFlowGraphExpressions.Values)
            {

                // A graph with no display statements still gets an empty line in the display
                // process.
                StatementCollection statements = converter.DisplayStatements;
                if (statements.Count > 0)
                {
                    this.DisplayProcess.AddStatement(statements);
                }
                // add new lines to make output more readable
                this.DisplayProcess.AddStatement(new EmptyLine());
            }
        }
    }
}
