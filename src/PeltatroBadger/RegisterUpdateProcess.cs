/*
 * Creates the register_update process of a register entity, sensitive to both clock and reset. For
 * each register it adds an assignment of zero to the reset branch and an assignment from the
 * register's write signal to the clock branch. It then wraps both lists in the if/elsif block from
 * ProcessSensitivityStatement and resolves the whole process against the entity.
 */
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators.Binary;
using Peltatro.Badger.Vhdl.Operators.Unary;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger
{
    public class RegisterUpdateProcess
    {
        public static Process Get(RegisterEntity context)
        {
            Process process = new Process("register_update", context);

            process.AddSignalToSensitivityList(context.ClockPort);
            process.AddSignalToSensitivityList(context.ResetPort);

            StatementCollection clear = new StatementCollection();
            StatementCollection update = new StatementCollection();

            // With no registers, both branches are empty but the if/elsif block is still added.
            foreach (VhdlRegister reg in context.Registers.Values)
            {
                // The zero value takes its type from the register's read signal, which decides
                // whether it prints as a single bit or as an array.
                SignalAssignmentStatement clearAssignment = new SignalAssignmentStatement(reg,
                    new ClearSignalExpression(clear, reg.ReadSignal));
                SignalAssignmentStatement updateAssignment = new SignalAssignmentStatement(reg,
                    new SignalReferenceExpression(update, reg.WriteSignal));
                clear.Add(clearAssignment);
                update.Add(updateAssignment);
            }

            process.Statements.Add(ProcessSensitivityStatement.Get(context, process, clear, update));
            process.Resolve(context);

            return process;
        }


    }
}
