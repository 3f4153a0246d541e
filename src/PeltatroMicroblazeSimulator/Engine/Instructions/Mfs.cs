namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Move from special-purpose register into rD; the register number is the low 14 bits of the
    /// word.
    /// </summary>
    public class Mfs : Instruction
    {
        private uint specialPurposeRegister;

        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Mfs(uint address, uint value)
            : base(address, value)
        {
            specialPurposeRegister = (value & 0x3FFF);
        }

        public override void Execute(Core core)
        {
            uint value = core.ReadSpecialPurposeRegister(specialPurposeRegister);
            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("mfs r{0}, r{1}", DestinationRegister, specialPurposeRegister);
        }
    }
}
