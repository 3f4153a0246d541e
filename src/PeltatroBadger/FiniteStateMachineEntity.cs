/*
 * Turns a Gezel controller into VHDL for a finite state machine, and treats a sequencer as a ring
 * of generated states. Convert first declares a state enumeration and signal. It then declares a
 * command enumeration and signal, with one command for each distinct list of target sfgs found in
 * the transitions. The reg process writes the next state, the cmb process picks the command from
 * the current state and the transition conditions, and the combinatorial process runs the
 * statements of the sfgs that the command selects. All three share stateSignal, commandSignal and
 * the command list, so they must be built in Convert's order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Peltatro.Math;
using Peltatro.Badger.ErrorHandling;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Gezel.Model;
using Signal = Peltatro.Badger.Vhdl.Signal;
using Port = Peltatro.Badger.Vhdl.Port;
using PortDirection = Peltatro.Badger.Vhdl.PortDirection;
using Process = Peltatro.Badger.Vhdl.Process;
using Expression = Peltatro.Badger.Vhdl.Expressions.Expression;

namespace Peltatro.Badger
{
    public class FiniteStateMachineEntity : ConversionEntity
    {
        /// <summary>
        /// Holds one member per state, named "state_" plus the state's local name; in this class
        /// stateSignal is assigned only in the reg process and its reset branch.
        /// </summary>
        LitteralBasedEnumerationType stateType = null;
        Signal stateSignal = null;
        /// <summary>
        /// Holds one member per distinct command name; commandSignal is assigned in the cmb process
        /// and selects the branch in the combinatorial and display processes.
        /// </summary>
        LitteralBasedEnumerationType commandType = null;
        Signal commandSignal = null;

        /// <summary>
        /// A set of sfgs that a transition activates together, named by joining the sfg names with
        /// '_' in their given order, so {"a","b"} gives "a_b" and {"b","a"} is a different command.
        /// </summary>
        class Command
        {
            public string Name;
            public List<string> ActiveSfgNames = new List<string>();

            public Command(string[] activeSfgs)
            {
                var sb = new System.Text.StringBuilder();

                foreach (var sfg in activeSfgs)
                {
                    ActiveSfgNames.Add(sfg);
                    sb.Append(sfg);
                    sb.Append('_');
                }

                // Drops the trailing '_'; with no sfgs the builder is empty, and Remove(-1, 1)
                // throws ArgumentOutOfRangeException.
                sb.Remove(sb.Length - 1, 1);

                Name = sb.ToString();
            }
        }

        /// <summary>
        /// Distinct commands in the order collectCommands first meets them; they fill commandType
        /// and give the case choices of the combinatorial and display processes.
        /// </summary>
        List<Command> commands = new List<Command>();

        Process combinatorialProcess = null;
        Process registerUpdateProcess = null;
        /// <summary>
        /// reg lists clock and reset in its sensitivity list and holds the state case behind the
        /// reset branch; cmb mirrors the same case to assign commandSignal.
        /// </summary>
        Process regProcess = null;
        Process cmbProcess = null;
        ExpressionConverter regProcessesExprConverter = null;
        /// <summary>
        /// Converts every transition condition; its created signals, read signals and constants go
        /// to the entity and the cmb process once all states are handled, and each converted
        /// condition also drives the matching if in reg.
        /// </summary>
        ExpressionConverter cmbProcessesExprConverter = null;

        /// <summary>
        /// The states and transitions to convert: the fsm's own, or for a sequencer one state per
        /// step, each running its step's sfg and moving on to the next step, the last to the first.
        /// </summary>
        Dictionary<string, State> states;
        /// <summary>
        /// Keyed by the local name of the source state; buildRegAndCmbProcesses uses that key to
        /// find each state's outgoing transition.
        /// </summary>
        Dictionary<string, Peltatro.Gezel.Model.Transition> transitions;
        /// <summary>
        /// The reset branch of the reg process assigns this state.
        /// </summary>
        State initialState;

        public FiniteStateMachineEntity(ConversionContext conversionContext, Controller controller)
            : base(conversionContext, controller)
        {
            regProcessesExprConverter = new ExpressionConverter(this, null);
            cmbProcessesExprConverter = new ExpressionConverter(this, null);

            states = controller.States;
            transitions = controller.Transitions;
            initialState = controller.InitialState;
            // For steps {"a","b","c"} this builds step0, step1 and step2, where step0 goes to
            // step1 running a, step1 goes to step2 running b, and step2 goes to step0 running c.
            // With one step, (0 + 1) % 1 = 0, so step0 loops to itself.
            if (controller.Type == Controller.ControllerType.Sequencer)
            {
                states = new Dictionary<string, State>();
                transitions = new Dictionary<string, Peltatro.Gezel.Model.Transition>();
                List<string> steps = controller.SignalFlowGraphRefs;
                for (int i = 0; i < steps.Count; i++)
                {
                    string step = "step" + i;
                    states.Add(step, new State(controller, step, null, null));
                    transitions.Add(step, new Peltatro.Gezel.Model.Transition(controller, "step" + ((i + 1) % steps.Count),
                        new string[] { steps[i] }, false, step, null, null));
                }
                // With no steps the loop adds nothing and this lookup throws KeyNotFoundException,
                // so a sequencer needs at least one step.
                initialState = states["step0"];
            }
        }

        public void ConvertChildDatapaths()
        {
            foreach (string childDpName in controller.Datapath.ChildDatapathRefs.Keys)
            {

            }
        }

        /// <summary>
        /// Order matters: both enumeration types and commands must exist before any process refers
        /// to stateSignal, commandSignal or command names.
        /// </summary>
        public override void Convert()
        {
            createStateType();
            createCommandType();

            registerUpdateProcess = RegisterUpdateProcess.Get(this);
            AddProcess(registerUpdateProcess);

            // Needs commands and commandSignal from createCommandType, because every command
            // becomes a choice of its case on commandSignal.
            buildCombinatorialProcess();

            regProcess = new Process("reg", this);
            AddProcess(regProcess);

            cmbProcess = new Process("cmb", this);
            AddProcess(cmbProcess);

            // reg and cmb must already exist here, since filling them reads regProcess.Statements
            // and cmbProcess.Statements.
            buildRegAndCmbProcesses();

            // The display process reuses commandType and the command list, so it can only be set
            // up after createCommandType.
            if (ConversionContext.Configuration.ConvertDisplayDirectives)
                setupDisplayProcess();
        }

        /// <summary>
        /// Adds to DisplayProcess a case on commandSignal with one choice per command. Each choice
        /// holds the display statements of each of the command's sfgs, headed by a comment only
        /// when that sfg has any. An empty line follows each sfg either way, so every command gets
        /// a choice even without display directives.
        /// </summary>
        void setupDisplayProcess()
        {
            CaseStatement commandCase = new CaseStatement();
            commandCase.Expression = new SignalReferenceExpression(DisplayProcess.Statements, commandSignal);

            foreach (Command command in commands)
            {
                CaseStatementChoice choice = new CaseStatementChoice(new EnumerationMemberReferenceExpression(DisplayProcess.Statements, commandType, command.Name));
                foreach (string sfgName in command.ActiveSfgNames)
                {
                    StatementCollection displayStatements = ConvertedSignalFlowGraphExpressions[sfgName].DisplayStatements;

                    if (displayStatements.Count > 0)
                    {
                        choice.Statements.Add(new Comment("display directive from sfg: " + sfgName));
                        choice.Statements.Add(displayStatements);
                    }

                    choice.Statements.Add(new EmptyLine());
                }

                commandCase.AddChoice(choice);
            }

            DisplayProcess.AddStatement(commandCase);
        }

        void buildRegAndCmbProcesses()
        {
            regProcess.AddSignalToSensitivityList(ClockPort);
            regProcess.AddSignalToSensitivityList(ResetPort);

            // Runs on reset and puts the machine into "state_" plus the initial state's local
            // name.
            StatementCollection regProcessResetStatements = new StatementCollection();

            Vhdl.Statements.SignalAssignmentStatement stateAssignment = new Vhdl.Statements.SignalAssignmentStatement(stateSignal, 
                new EnumerationMemberReferenceExpression(regProcessResetStatements, stateType, "state_" + initialState.LocalName));

            regProcessResetStatements.Add(stateAssignment);

            StatementCollection stateMachine = new StatementCollection();

            CaseStatement regProcessCaseStatement = new CaseStatement();
            regProcessCaseStatement.Expression = new SignalReferenceExpression(stateMachine, stateSignal);

            CaseStatement cmbProcessCaseStatement = new CaseStatement();
            cmbProcessCaseStatement.Expression = new SignalReferenceExpression(cmbProcess.Statements, stateSignal);

            // Each state gives one choice in the reg case and one in the cmb case, both filled
            // from the same transition so that next state and command stay in step.
            foreach (State state in states.Values)
            {
                // A state with no entry in transitions is reported as a warning and left out of
                // both case statements, so neither process has a branch for it.
                if (!transitions.ContainsKey(state.LocalName))
                {
                    string warning = string.Format("state '{0}' has no outgoing transitions.", state.LocalName);
                    ConversionSetup.ConversionResult.Warnings.Add(new ConversionWarning(warning));
                    continue;
                }

                CaseStatementChoice regProcessCaseStatementChoice = new CaseStatementChoice(
                    new EnumerationMemberReferenceExpression(stateMachine, stateType, "state_" + state.LocalName));

                CaseStatementChoice cmbProcessCaseStatementChoice = new CaseStatementChoice(
                    new EnumerationMemberReferenceExpression(cmbProcess.Statements, stateType, "state_" + state.LocalName));

                createStateMachine(transitions[state.LocalName], regProcessCaseStatementChoice.Statements, cmbProcessCaseStatementChoice.Statements);

                regProcessCaseStatement.AddChoice(regProcessCaseStatementChoice);
                cmbProcessCaseStatement.AddChoice(cmbProcessCaseStatementChoice);
            }

            stateMachine.Add(regProcessCaseStatement);

            cmbProcess.Statements.Add(cmbProcessCaseStatement);

            // ProcessSensitivityStatement combines the reset statements and the state case into
            // the body of reg.
            regProcess.Statements.Add(ProcessSensitivityStatement.Get(this, regProcess, regProcessResetStatements, stateMachine));

            // Signals the condition converter created become declarations on the entity.
            foreach (Signal s in cmbProcessesExprConverter.SignalsCreated)
            {
                AddDeclarativeItem(s);
            }

            // Every signal read by a condition enters cmb's sensitivity list; reading an out port
            // here throws, which stops the conversion.
            foreach (Signal s in cmbProcessesExprConverter.SignalsRead)
            {
                if (s is Port && ((Port)s).PortDirection == PortDirection.Out)
                {
                    throw new Exception();
                }

                cmbProcess.AddSignalToSensitivityList(s);
            }

            foreach (ConstantDeclaration constant in cmbProcessesExprConverter.Constants)
            {
                cmbProcess.AddDeclarativeItem(constant);
            }

            // cmb reads stateSignal in its case, and commandSignal is added to its sensitivity
            // list as well.
            cmbProcess.AddSignalToSensitivityList(stateSignal);
            cmbProcess.AddSignalToSensitivityList(commandSignal);
        }

        void buildCombinatorialProcess()
        {
            combinatorialProcess = new Process("combinatorial", this);
            AddProcess(combinatorialProcess);

            // Filled without duplicates across all commands, so a signal used by several sfgs gets
            // one default and one sensitivity entry.
            List<Signal> writtenSignals = new List<Signal>();
            List<Signal> readSignals = new List<Signal>();

            CaseStatement caseStatement = new CaseStatement();
            caseStatement.Expression = new SignalReferenceExpression(combinatorialProcess.Statements, commandSignal);

            foreach (Command command in commands)
            {
                CaseStatementChoice caseStatementChoice = new CaseStatementChoice(
                    new EnumerationMemberReferenceExpression(combinatorialProcess.Statements, commandType, command.Name));

                // Each sfg of the command is copied into the choice in the command's order, under
                // a banner that names it.
                foreach (string sfgName in command.ActiveSfgNames)
                {
                    caseStatementChoice.Statements.Add(new Comment("-------------------------------------------"));
                    caseStatementChoice.Statements.Add(new Comment(string.Format(" from sfg: {0}", sfgName)));
                    caseStatementChoice.Statements.Add(new Comment("-------------------------------------------"));

                    ExpressionConverter sfgExpr = ConvertedSignalFlowGraphExpressions[sfgName];

                    sfgExpr.Statements.CopyTo(caseStatementChoice.Statements);
                    caseStatementChoice.Statements.Add(new EmptyLine());

                    // Signals created while converting the sfg are registered and declared on the
                    // entity.
                    foreach (Signal signal in sfgExpr.SignalsCreated)
                    {
                        AddSignal(signal);
                        AddDeclarativeItem(signal);
                    }

                    foreach (Signal s in sfgExpr.SignalsWritten)
                    {
                        if (!writtenSignals.Contains(s))
                            writtenSignals.Add(s);
                    }

                    foreach (Signal s in sfgExpr.SignalsRead)
                    {
                        if (!readSignals.Contains(s))
                            readSignals.Add(s);
                    }

                    // An sfg shared by several commands brings the same constants again, and
                    // ContainsConstant keeps each one declared once in the process.
                    foreach (ConstantDeclaration constant in sfgExpr.Constants)
                    {
                        if(!combinatorialProcess.ContainsConstant(constant))
                            combinatorialProcess.AddDeclarativeItem(constant);
                    }
                }

                caseStatement.AddChoice(caseStatementChoice);
            }

            // The prologue in front of the case is built with InsertFirst, so later inserts end up
            // above earlier ones. The final order is register assignments, an empty line,
            // written-signal defaults, this comment, and then the case added below.
            combinatorialProcess.Statements.InsertFirst(new Comment("end of initialization"));

            // Each written signal gets a default before the case, so in VHDL it has a defined
            // value in command branches that do not assign it, instead of inferring a latch.
            foreach (Signal s in writtenSignals)
            {
                // Register read signals get no default here.
                if (s is RegisterReadSignal)
                {
                    continue;
                }
                else if (s is RegisterWriteSignal)
                {
                    RegisterWriteSignal rws = (RegisterWriteSignal)s;
                    // A register write signal defaults to the register's value, which holds it.
                    Vhdl.Statements.SignalAssignmentStatement r = new Vhdl.Statements.SignalAssignmentStatement(rws, new SignalReferenceExpression(combinatorialProcess.Statements, rws.Register.ReadSignal));
                    combinatorialProcess.Statements.InsertFirst(r);
                }
                else
                {
                    combinatorialProcess.Statements.InsertFirst(ClearSignalStatement.Get(s, combinatorialProcess.Statements));
                }
            }

            combinatorialProcess.Statements.InsertFirst(new EmptyLine());
            combinatorialProcess.Statements.Add(caseStatement);

            // Read signals form the sensitivity list; an out port is reported in red on the
            // console and skipped, and the conversion goes on.
            foreach (Signal s in readSignals)
            {
                if (s is Port && ((Port)s).PortDirection == PortDirection.Out)
                {
                    System.Console.ForegroundColor = System.ConsoleColor.Red;
                    System.Console.WriteLine("Error: cannot add output port '{0}' to sensitivity list", s.Name);
                    System.Console.ResetColor();
                }
                else
                    combinatorialProcess.AddSignalToSensitivityList(s);
            }

            combinatorialProcess.AddSignalToSensitivityList(stateSignal);
            combinatorialProcess.AddSignalToSensitivityList(commandSignal);

            // Every register, written or not, gets write = read at the top, so each register keeps
            // its value under any command that leaves it alone.
            foreach (VhdlRegister r in Registers.Values)
            {
                Vhdl.Statements.SignalAssignmentStatement s = new Vhdl.Statements.SignalAssignmentStatement(r.WriteSignal,
                    new SignalReferenceExpression(combinatorialProcess.Statements, r.ReadSignal));
                combinatorialProcess.Statements.InsertFirst(s);
            }
        }

        /// <summary>
        /// Walks all transitions for commands and turns each distinct name into a member of
        /// command_type, then declares the type and the command signal.
        /// </summary>
        void createCommandType()
        {
            commandType = new LitteralBasedEnumerationType(2, "command_type");

            foreach (var t in transitions.Values)
            {
                collectCommands(t);
            }

            foreach (var s in commands)
            {
                if (!commandType.ContainsMember(s.Name))
                    commandType.AddTypeMember(s.Name);
            }

            AddDeclarativeItem(commandType);

            commandSignal = new Signal(commandType, null, "command");
            AddSignal(commandSignal);
            AddDeclarativeItem(commandSignal);
        }

        /// <summary>
        /// Member names use the "state_" prefix that the reset, the case choices and the state
        /// assignments also add, so all of them must agree.
        /// </summary>
        void createStateType()
        {
            stateType = new LitteralBasedEnumerationType(2, "state_type");

            foreach (var state in states.Values)
            {
                stateType.AddTypeMember("state_" + state.LocalName);
            }

            AddDeclarativeItem(stateType);

            stateSignal = new Signal(stateType, null, "state");
            AddSignal(stateSignal);
            AddDeclarativeItem(stateSignal);
        }

        /// <summary>
        /// Works depth first: a nested transition's first sub-transition and first sfgs are visited
        /// before the second side. A command is added only if no earlier one has the same name. For
        /// example, a first branch running {"a"} and a second running {"a","b"} add "a" and then
        /// "a_b", and a later {"a"} adds nothing.
        /// </summary>
        private void collectCommands(Peltatro.Gezel.Model.Transition t)
        {
            if (t.FirstTransition != null)
            {
                collectCommands(t.FirstTransition);
            }

            // A null or empty sfg list makes no command, which also keeps Command from being built
            // with nothing.
            if (t.FirstTargetSfgs != null && t.FirstTargetSfgs.Length > 0)
            {
                var command = new Command(t.FirstTargetSfgs);

                bool found = false;

                foreach(var s in commands)
                {
                    if(s.Name == command.Name)
                        found = true;
                }

                if(!found)
                    commands.Add(new Command(t.FirstTargetSfgs));
            }

            if (t.SecondTransition != null)
            {
                collectCommands(t.SecondTransition);
            }

            if (t.SecondTargetSfgs != null && t.SecondTargetSfgs.Length > 0)
            {
                var command = new Command(t.SecondTargetSfgs);

                bool found = false;

                foreach (var s in commands)
                {
                    if (s.Name == command.Name)
                        found = true;
                }

                if (!found)
                    commands.Add(new Command(t.SecondTargetSfgs));
            }
        }

        /// <summary>
        /// Fills one state's choice in both processes: state assignments go to reg and command
        /// assignments go to cmb.
        /// </summary>
        private void createStateMachine(Peltatro.Gezel.Model.Transition t, StatementCollection regStatements, StatementCollection cmbStatements)
        {
            if(t.TransitionType == TransitionType.SimpleUnconditional)
            {
                createAndAddStateAssignment(regStatements, t.FirstTargetState);
                createAndAddCommandAssignment(cmbStatements, t.FirstTargetSfgs);
            }
            else if(t.TransitionType == TransitionType.SimpleConditional)
            {
                
                IfStatement regCondStatement = new IfStatement();
                IfStatement cmbCondStatement = new IfStatement();

                // The condition is converted once through the cmb converter, and the same
                // expression is set on both ifs so that reg and cmb branch alike.
                Expression condition = cmbProcessesExprConverter.ConvertExpression(cmbProcess.Statements, t.Condition, true);

                cmbCondStatement.Condition = condition;
                cmbCondStatement.Resolve(this, cmbProcess, cmbStatements);

                regCondStatement.Condition = condition;
                regCondStatement.Resolve(this, regProcess, regStatements);

                // The true branch takes the first target state and sfgs, and the false branch
                // takes the second.
                createAndAddStateAssignment(regCondStatement.TrueStatements, t.FirstTargetState);
                createAndAddStateAssignment(regCondStatement.FalseStatements, t.SecondTargetState);

                createAndAddCommandAssignment(cmbCondStatement.TrueStatements, t.FirstTargetSfgs);
                createAndAddCommandAssignment(cmbCondStatement.FalseStatements, t.SecondTargetSfgs);

                regStatements.Add(regCondStatement);
                cmbStatements.Add(cmbCondStatement);
            }
            else if(t.TransitionType == TransitionType.Nested)
            {
                IfStatement regCondStatement = new IfStatement();
                IfStatement cmbCondStatement = new IfStatement();

                Expression condition = cmbProcessesExprConverter.ConvertExpression(cmbProcess.Statements, t.Condition, true);

                regCondStatement.Condition = condition;
                regCondStatement.Resolve(this, regProcess, regStatements);

                cmbCondStatement.Condition = condition;
                cmbCondStatement.Resolve(this, cmbProcess, cmbStatements);

                // The ifs are added to the parent before the recursion; each sub-transition then
                // fills the true or false branch, so nesting in the model becomes nested ifs.
                regStatements.Add(regCondStatement);
                cmbStatements.Add(cmbCondStatement);

                createStateMachine(t.FirstTransition, regCondStatement.TrueStatements, cmbCondStatement.TrueStatements);
                createStateMachine(t.SecondTransition, regCondStatement.FalseStatements, cmbCondStatement.FalseStatements);
            }
            else
            {
                // Any other transition type stops the conversion with NotSupportedException.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Uses the same "state_" prefix as createStateType, so targetState must be a state's local
        /// name.
        /// </summary>
        private void createAndAddStateAssignment(StatementCollection statements, string targetState)
        {
            Vhdl.Statements.SignalAssignmentStatement stateAssignment = new Vhdl.Statements.SignalAssignmentStatement(stateSignal,
                new EnumerationMemberReferenceExpression(statements, stateType, "state_" + targetState));

            statements.Add(stateAssignment);
        }

        /// <summary>
        /// Fails in Command for an empty sfg list, so every branch reaching here needs at least
        /// one target sfg.
        /// </summary>
        private void createAndAddCommandAssignment(StatementCollection statements, string[] activeSfgs)
        {
            // Named the same way as in collectCommands, so it matches a member that
            // createCommandType added for this transition.
            var command = new Command(activeSfgs);

            Vhdl.Statements.SignalAssignmentStatement commandAssignment = new Vhdl.Statements.SignalAssignmentStatement(commandSignal,
                new EnumerationMemberReferenceExpression(statements, commandType, command.Name));
            statements.Add(commandAssignment);
        }
    }
}
