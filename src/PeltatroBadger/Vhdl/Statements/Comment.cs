/*
 * A VHDL comment line inside a statement list. It holds no expression, so resolving and verifying
 * do nothing, and writing puts "-- " before the text.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// A "-- text" line among the statements.
    /// </summary>
    public class Comment : SequentialStatement
    {
        private string text;

        public Comment(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Nothing to resolve, because a comment carries no expression.
        /// </summary>
        public override void Resolve(Entity entity, Process process, StatementCollection statements)
        {
        }

        public override void Verify(ref List<VerifyMessage> messages)
        {
        }

        public override void Write(IndentedTextWriter writer)
        {
            writer.WriteLine("-- " + text);
        }
    }
}
