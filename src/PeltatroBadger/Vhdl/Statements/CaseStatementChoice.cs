/*
 * Represents one when-branch of a case statement: a choice expression and its own collection of
 * statements. Resolve and Verify pass straight to that collection. Write prints "when choice =>"
 * and then the statements one indent level deeper.
 */
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
	public class CaseStatementChoice
	{
        private Expression expression;
        public Expression Expression
        {
            get
            {
                return expression;
            }
            set
            {
                expression = value;
            }
        }

        /// <summary>
        /// The collection is created empty and only exposed read-only, so statements are added to
        /// this instance rather than the collection being replaced.
        /// </summary>
        private StatementCollection statements = new StatementCollection();
        public StatementCollection Statements
        {
            get
            {
                return statements;
            }
        }

        public void Resolve(Entity entity, Process process, StatementCollection statements)
        {
            // The caller's statements argument is not used; the branch's own collection is passed
            // in as the resolution context.
            this.statements.Resolve(entity, process, this.statements);
        }

        public void Verify(ref List<VerifyMessage> messages)
        {
            statements.Verify(ref messages);
        }

        #region Constructor
        public CaseStatementChoice(Expression expression)
		{
			this.expression = expression;
		}
        #endregion

        #region Write
        public void Write(IndentedTextWriter writer)
		{
			writer.WriteLine(
				"when {0} =>",
				expression.ToString());

			writer.Indent++;
            statements.Write(writer);
			writer.Indent--;
		}
        #endregion
    }
}
