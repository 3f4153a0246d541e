/*
 * Stores the low halfword of rD at rA plus rB, rounded down to an even address.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Sh : Instruction
    {
        public Sh(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 1; }
        }

        public override void Execute(Core core)
        {
            // The low bit is cleared so the halfword write is aligned.
            uint effectiveAddress = (core.ReadRegister(SourceRegisterA) + core.ReadRegister(SourceRegisterB)) & 0xFFFFFFFE;
            // For example, rA = 0x100 and rB = 3 give 0x103, which is written at 0x102.
            uint registerD = core.ReadRegister(DestinationRegister);
            // The cast keeps the low 16 bits: rD = 0x12345678 stores 0x5678.
            core.MemorySpace.WriteHalfword(effectiveAddress, (ushort)registerD);
        }

        public override string ToString()
        {
            return string.Format("sh r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
