using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
	/// <summary>
	/// Represents a statement whose contents is exactly what is given to constructor
	/// (no resolving, type checking etc.).
	/// </summary>
	public
	class BlackBoxStatement : SequentialStatement
	{
		/// <summary>
		/// Never null through the single-string constructor; the array constructor keeps whatever
		/// array it is given, so a null array fails in Write.
		/// </summary>
		private string[] statements;

		public BlackBoxStatement(string statement)
		{
			this.statements = new string[] {statement};
		}

		public BlackBoxStatement(string[] statements)
		{
			this.statements = statements;
		}

		public override void Verify(ref List<VerifyMessage> messages)
		{
			// Nothing to verify, it's a black box.
		}

		public override void Resolve(Entity entity, Process process, StatementCollection statements)
		{
			// Nothing to the checks and converions here.
		}

		public override void Write(IndentedTextWriter writer)
		{
			foreach (string statement in statements)
				writer.WriteLine(statement);
		}
	}
}
