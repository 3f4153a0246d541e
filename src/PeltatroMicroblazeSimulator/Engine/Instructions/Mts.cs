namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Move rA to a special-purpose register; the register number is the low 14 bits of the word.
    /// </summary>
    public class Mts : Instruction
    {
        private uint specialPurposeRegister;

        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Mts(uint address, uint value)
            : base(address, value)
        {
            specialPurposeRegister = (value & 0x3FFF);
        }

        public override void Execute(Core core)
        {
            core.WriteSpecialPurposeRegister(specialPurposeRegister, core.ReadRegister(SourceRegisterA));
        }

        public override string ToString()
        {
            return string.Format("mts r{0}, r{1}", specialPurposeRegister, SourceRegisterA);
        }
    }
}
