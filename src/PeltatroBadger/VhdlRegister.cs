using Peltatro.Badger.Vhdl;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger
{
    /// <summary>
    /// The storage signal of a GEZEL register, loaded by the register update process. Expressions
    /// read it through its read signal (same name) and drive it through its write signal
    /// (name + "_wire").
    /// </summary>
    public class VhdlRegister : Signal
    {
        private RegisterReadSignal readSignal;
        private RegisterWriteSignal writeSignal;

        public VhdlRegister(RegisterEntity entity, Type type, GezelType gezelType, string name)
            : base(type, gezelType, name)
        {
            readSignal = new RegisterReadSignal(this);
            writeSignal = new RegisterWriteSignal(this);

            // The register itself is declared but not looked up by name: FindSignal(name) must
            // return the read signal.
            entity.AddDeclarativeItem(this);
            entity.AddDeclarativeItem(writeSignal);
            entity.AddSignal(readSignal);
            entity.AddSignal(writeSignal);
        }

        public RegisterReadSignal ReadSignal
        {
            get { return readSignal; }
        }

        public RegisterWriteSignal WriteSignal
        {
            get { return writeSignal; }
        }
    }
}
