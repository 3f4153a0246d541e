/*
 * Builds an assignment that clears a signal. For a register's read or write signal, the clear is
 * redirected to that register's write signal; any other signal is cleared directly.
 */
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger
{
	public class ClearSignalStatement
	{
		public static SignalAssignmentStatement Get(Signal signal, StatementCollection statements)
		{
			if (signal is RegisterReadSignal || signal is RegisterWriteSignal)
			{
				// Both register signal kinds carry their register, so the cast depends only on
				// which kind matched.
				VhdlRegister register = (signal is RegisterReadSignal) ? ((RegisterReadSignal)signal).Register : ((RegisterWriteSignal)signal).Register;
				return new SignalAssignmentStatement(register.WriteSignal, new ClearSignalExpression(statements, register.WriteSignal));
			}
			else
			{
				return new SignalAssignmentStatement(signal, new ClearSignalExpression(statements, signal));
			}
		}
	}
}
