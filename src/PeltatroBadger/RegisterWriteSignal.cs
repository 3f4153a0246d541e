using System;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger
{
    /// <summary>
    /// The input of a register ("name_wire"): every GEZEL assignment to the register drives it,
    /// and the register update process copies it into the register on a clock edge.
    /// </summary>
    public class RegisterWriteSignal : RegisterSignal
    {
        public RegisterWriteSignal(VhdlRegister register)
            : base(register, register.Name + "_wire")
        {
        }

        public override TypeSet GetPossibleTypes()
        {
            return new TypeSet(register.Type);
        }

        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Vhdl.Types.Type type)
        {
            if (!type.Compare(register.Type))
                throw new NotSupportedException("SetActualType(): Unusable type");
        }
    }
}
