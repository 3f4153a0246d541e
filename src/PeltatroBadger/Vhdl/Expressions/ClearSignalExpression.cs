/*
 * Expression that prints as a VHDL zero literal sized to the signal it was given. Its type starts
 * as the signal's type and can be fixed once through SetActualType.
 */
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class ClearSignalExpression : Expression
    {
        private Signal signal;

        public ClearSignalExpression(IComponent parentContainer, Signal signal)
            : base(parentContainer, signal.Type, null)
        {
            this.signal = signal;
        }

        public override TypeSet GetPossibleTypes()
        {
            return signal.GetPossibleTypes();
        }

        /// <summary>
        /// The first call records the type. Any later call must pass the same type, or a plain
        /// exception is thrown.
        /// </summary>
        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            if (!resolved)
            {
                Type = type;
                resolved = true;
            }
            else
            {
                if (Type != type) throw new System.Exception();
            }
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            // Returns false and adds no message to the list.
            return false;
        }

        public override string ToString()
        {
            // An array type prints as (others=>'0'), so every element is cleared whatever the
            // width, for example all 8 bits of an 8-wide vector. Any other type prints the single
            // bit '0'.
            if (Type is ArrayType) return "(others=>'0')";
            return "'0'";
        }
    }
}
