using Peltatro.Badger.Vhdl;

namespace Peltatro.Badger
{
    /// <summary>
    /// A signal that stands for one side of a register: its read side or its write side.
    /// </summary>
    public abstract class RegisterSignal : Signal
    {
        protected VhdlRegister register;

        protected RegisterSignal(VhdlRegister register, string name)
            : base(register.Type, register.GezelType, name)
        {
            this.register = register;
        }

        public VhdlRegister Register
        {
            get { return register; }
        }
    }
}
