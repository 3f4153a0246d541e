/*
 * Wraps an array value as an expression whose type stays the array's own type: GetPossibleTypes
 * offers only that type, SetActualType expects the same type and stores it, and ToString emits the
 * array's own text. No Gezel type is passed to the base.
 */
using System;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class ArrayVariableReferenceExpression : Expression
    {
        private ArrayTypeValue array;

        public ArrayVariableReferenceExpression(IComponent parentContainer, ArrayTypeValue array)
            : base(parentContainer, array.Type, null)
        {
            this.array = array;
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            // An undefined type is reported with the array's text, so the message names the
            // failing reference.
            if (Type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(String.Format("no type set for array reference '{0}'", array.ToString())));
                return false;
            }
            return true;
        }

        public override void SetActualType(Entity entity, Process process, Statements.StatementCollection statements, Types.Type type)
        {
            // The match is checked only by a debug assertion; in release builds any requested type
            // is stored as given.
            System.Diagnostics.Debug.Assert(array.Type == type);
            Type = type;
        }

        public override TypeSet GetPossibleTypes()
        {
            return new TypeSet(array.Type);
        }

        public override string ToString()
        {
            return array.ToString();
        }
    }
}
