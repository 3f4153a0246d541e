/*
 * A VHDL wait statement whose form is chosen by which constructor ran. Resolve forces a condition
 * to boolean before Verify checks it, and Write picks the form from the same two fields.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// "wait;" (forever), "wait for n ns;" or "wait until condition;".
    /// </summary>
    public class WaitStatement : SequentialStatement
    {
        /// <summary>
        /// The value -1 marks "no delay"; the parameterless and condition constructors leave it
        /// there.
        /// </summary>
        private int delayNs = -1;
        private Expression condition;

        public WaitStatement()
        {
        }

        public WaitStatement(int delayNs)
        {
            this.delayNs = delayNs;
        }

        public WaitStatement(Expression condition)
        {
            this.condition = condition;
        }

        /// <summary>
        /// A condition must be able to be boolean, and is resolved to it.
        /// </summary>
        public override void Resolve(Entity entity, Process process, StatementCollection statements)
        {
            if (condition == null)
                return;
            if (!condition.GetPossibleTypes().Contains(Types.Types.Boolean))
                throw new NotSupportedException("Wait condition is not boolean");
            // A boolean of width 1 with ignoreWidth false, built through the same factory as every
            // other type.
            condition.SetActualType(entity, process, statements, Types.Types.CreateType(Types.Types.Boolean, 1, false));
        }

        public override void Verify(ref List<VerifyMessage> messages)
        {
            if (condition != null)
                condition.VerifyType(ref messages);
        }

        public override void Write(IndentedTextWriter writer)
        {
            // A condition wins over a delay. A delay of 0 still writes "wait for 0 ns;", and only
            // a negative delay gives "wait;".
            if (condition != null)
                writer.WriteLine("wait until {0};", condition);
            else if (delayNs >= 0)
                writer.WriteLine("wait for {0} ns;", delayNs);
            else
                writer.WriteLine("wait;");
        }
    }
}
