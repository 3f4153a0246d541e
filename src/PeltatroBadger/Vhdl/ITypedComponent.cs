/*
 * Parts whose VHDL type is settled in steps: they give a Gezel type and the candidate types, take
 * the chosen type with its entity, process and statements, and verify the result into messages.
 */
using System.Collections.Generic;
using System.CodeDom;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl
{
    public interface ITypedComponent
    {
        GezelType GezelType
        {
            get;
        }

        Type Type
        {
            get;
        }

        TypeSet GetPossibleTypes();

        void SetActualType(Entity entity, Process process, StatementCollection statements, Type type);

        bool VerifyType(ref List<VerifyMessage> messages);
    }
}
