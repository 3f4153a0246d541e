using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// "target &lt;= value;", optionally "after n ns". Resolving converts the value to the target's
    /// type.
    /// </summary>
    public class SignalAssignmentStatement : SequentialStatement
    {
        private Signal target;
        private Expression value;
        private int delayNs;
        private bool resolved;

        public SignalAssignmentStatement(Signal target, Expression value)
            : this(target, value, -1)
        {
        }

        /// <summary>
        /// delayNs below zero means no delay.
        /// </summary>
        public SignalAssignmentStatement(Signal target, Expression value, int delayNs)
        {
            this.target = target;
            this.value = value;
            this.delayNs = delayNs;
            target.AddAssignmentStatement(this);
        }

        /// <summary>
        /// Processes are resolved more than once; only the first call converts the value.
        /// </summary>
        public override void Resolve(Entity entity, Process process, StatementCollection statements)
        {
            if (resolved)
                return;

            TypeConversionResult conversion = TypeConverter.GetConversion(value.GetPossibleTypes(), target.Type,
                value.GezelType, target.GezelType, false);
            value = ConversionBuilder.ApplyConversion(conversion, value.ParentContainer, entity, process, value);
            value.SetActualType(entity, process, statements, conversion.Conversions[conversion.Depth - 1]);
            resolved = true;
        }

        public override void Verify(ref List<VerifyMessage> messages)
        {
            value.VerifyType(ref messages);
        }

        public override void Write(IndentedTextWriter writer)
        {
            if (delayNs < 0)
                writer.WriteLine("{0} <= {1};", target.Name, value);
            else
                writer.WriteLine("{0} <= {1} after {2} ns;", target.Name, value, delayNs);
        }
    }
}
