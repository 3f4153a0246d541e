/*
 * Emits a VHDL writeline call for a file name and a line buffer; Resolve and Verify do nothing.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
	public class WriteLineProcedure : SequentialStatement
	{
		private string buffer;
		private string file;

		public WriteLineProcedure(string buffer, string file)
		{
			this.buffer = buffer;
			this.file= file;
		}

		public override void Resolve(Entity entity, Process process, Peltatro.Badger.Vhdl.Statements.StatementCollection statements)
		{
		}

		public override void Verify(ref List<VerifyMessage> messages)
		{
		}

		public override void Write(IndentedTextWriter writer)
		{
			// The constructor takes the buffer first, but the output puts the file first:
			// writeline(file, buffer);
			writer.WriteLine("writeline({0}, {1});",
				this.file,
				this.buffer);
		}
	}
}
