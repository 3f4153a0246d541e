namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Load halfword unsigned from rA plus the immediate, with imm prefix support.
    /// </summary>
    public class Lhui : Instruction
    {
        public Lhui(uint address, uint value)
            : base(address, value)
        {
        }

        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public override void Execute(Core core)
        {
            uint address = core.ReadRegister(SourceRegisterA) + GetImmediateValue(core);

            // Clearing bit 0 aligns the address to a halfword.
            address = address & 0xFFFFFFFE;

            // The halfword is zero-extended into rD.
            uint value = core.MemorySpace.ReadHalfword(address);

            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("lhui r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        }
    }
}
