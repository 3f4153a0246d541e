/*
 * Abstract base for procedure-call statements. It supplies empty Resolve and Verify, so subclasses
 * need only implement Write.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
	public abstract class ProcedureCallStatement : SequentialStatement
	{
		#region Constructors

		public ProcedureCallStatement()
		{
		}

		#endregion

		#region Resolve/Verify/Write

		public override void Resolve(Entity entity, Process process, StatementCollection statements)
		{
		}

		public override void Verify(ref List<VerifyMessage> messages)
		{
		}
		#endregion
	}
}
