/*
 * Sequential statement that writes a single blank line into generated VHDL. It has nothing to
 * resolve or verify.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
	public class EmptyLine : SequentialStatement
	{
		#region Constructors
		public EmptyLine()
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

		public override void Write(IndentedTextWriter writer)
		{
			// With no text, IndentedTextWriter emits only a line break.
			writer.WriteLine();
		}
		#endregion
	}
}
