/*
 * Models a VHDL case statement: a selector expression, an ordered list of choices, and a
 * when-others branch. Write prints the header, then each choice in the order added, then the
 * others branch unless DoNotIncludeOthersChoice is set, indenting the body one level. Resolve and
 * Verify pass the same entity, process and statement context down to every choice and to the
 * others statements.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
    public class CaseStatement : SequentialStatement, IStatementCollection
    {
        private Expression expression;
        private List<CaseStatementChoice> choices = new List<CaseStatementChoice>();
        private bool doNotIncludeOthersChoice = false;
        private StatementCollection othersStatements = null;

        public Expression Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        public bool DoNotIncludeOthersChoice
        {
            get { return doNotIncludeOthersChoice; }
            set { doNotIncludeOthersChoice = value; }
        }

        public StatementCollection OthersStatements
        {
            get { return othersStatements; }
            set { othersStatements = value; }
        }

        /// <summary>
        /// Starts with an empty others collection, so Write, Resolve and Verify can use it without
        /// a null check. Assigning null through OthersStatements later would make those calls fail.
        /// </summary>
        public CaseStatement()
        {
            OthersStatements = new StatementCollection();
        }

        public void AddChoice(CaseStatementChoice choice)
        {
            choices.Add(choice);
        }

        public override void Write(IndentedTextWriter writer)
        {
            // Expression must be set before Write, because its ToString is called here directly.
            writer.WriteLine("case ({0}) is", Expression.ToString());
            writer.Indent++;
            foreach (CaseStatementChoice choice in choices)
            {
                choice.Write(writer);
            }
            // VHDL requires a case statement to cover every selector value, so the others branch
            // is written by default. Set the flag only when the added choices already cover all
            // values.
            if (!DoNotIncludeOthersChoice)
            {
                writer.WriteLine("when others=>");
                writer.Indent++;
                OthersStatements.Write(writer);
                writer.Indent--;    
            }
            
            writer.Indent--;
            writer.WriteLine("end case;");
        }

        public override void Resolve(Entity entity, Process process, StatementCollection statements)
        {
            foreach (CaseStatementChoice choice in choices)
            {
                choice.Resolve(entity, process, statements);
            }

            // Others statements are resolved even when DoNotIncludeOthersChoice is set, whereas
            // Verify skips them in that case.
            OthersStatements.Resolve(entity, process, statements);
        }

        public override void Verify(ref List<VerifyMessage> messages)
        {
            // Throws immediately if no selector was assigned, before any choice is checked.
            if (Expression == null) throw new System.NullReferenceException();
            Expression.VerifyType(ref messages);
            
            foreach (CaseStatementChoice choice in choices)
            {
                choice.Verify(ref messages);
            }

            if (!DoNotIncludeOthersChoice)
                OthersStatements.Verify(ref messages);
        }
    }
}
