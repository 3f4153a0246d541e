namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Load halfword unsigned from rA plus rB.
    /// </summary>
    public class Lhu : Instruction
    {
        public Lhu(uint address, uint value)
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
            uint address = core.ReadRegister(SourceRegisterA) + core.ReadRegister(SourceRegisterB);

            // Clearing bit 0 aligns the address to a halfword.
            address = address & 0xFFFFFFFE;

            uint value = core.MemorySpace.ReadWord(address);

            // Only the upper 16 bits of the word read at that address are kept, zero-extended.
            value >>= 16;

            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("lhu r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
