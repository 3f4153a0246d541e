/*
 * Loads the halfword at rA plus rB into rD, in one cycle.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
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
            // No imm prefix applies here; the offset is the full 32-bit rB, and the sum wraps on
            // overflow.
            uint address = core.ReadRegister(SourceRegisterA) + core.ReadRegister(SourceRegisterB);

            // An odd sum is rounded down to even rather than rejected: 0x1003 reads from 0x1002.
            address = address & 0xFFFFFFFE;

            // The halfword is zero-extended into rD.
            uint value = core.MemorySpace.ReadHalfword(address);

            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("lhu r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
