using System;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger
{
    /// <summary>
    /// Represents a read signal in the original GEZEL datapath. Keep in mind that a
    /// read signal in GEZEL is always a register or a register file. We represent
    /// a register read signal in VHDL by a signal that prevents write statements from 
    /// being attached to it. The signal's list of statements is always empty.
    /// </summary>
    public class RegisterReadSignal : RegisterSignal
    {

        #region Constructors

       /// <summary>
        /// Creates a new instance of RegisterReadSignal
        /// </summary>
        /// <param name="register"></param>
        public RegisterReadSignal(VhdlRegister register)
            : base(register, register.Name)
        {

        }

        #endregion


        #region RegisterSignal Members


        /// <summary>
        /// Adds an assignment statement to the register's write signal.
        /// </summary>
        /// <param name="stmt"></param>
        public override void AddAssignmentStatement(SignalAssignmentStatement stmt)
        {
            // Statement is added to the VhdlRegister's write signal
            register.WriteSignal.AddAssignmentStatement(stmt);
        }

        /// <summary>
        /// Returns a type set that represents the possible types for the signal
        /// </summary>
        /// <returns></returns>
        public override TypeSet GetPossibleTypes()
        {
            // A register read signal can only be of its register type
            return new TypeSet(register.Type);
        }

        /// <summary>
        /// Sets the signal's actual type. Only the type of the register
        /// is accepted, any other type is rejected.
        /// </summary>
        /// <param name="process"></param>
        /// <param name="statements"></param>
        /// <param name="type"></param>
        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Vhdl.Types.Type type)
        {
            // Any type other than the register's own type is rejected, which keeps the read signal
            // and the register in agreement during type resolution.
            if (!type.Compare(register.Type))
            {
                string msg = "SetActualType(): Unusable type";
                // This throws instead of converting, so callers must offer only types taken from
                // GetPossibleTypes, which always holds just the register type.
                throw new NotSupportedException(msg);
            }
        }



        #endregion
    }
}
