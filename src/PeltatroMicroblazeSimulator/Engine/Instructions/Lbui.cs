/*
 * Loads the byte at rA plus the immediate offset into rD, in one cycle.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Lbui : Instruction
    {
        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Lbui(uint address, uint value)
            : base(address, value)
        {
        }

        public override void Execute(Core core)
        {
            // The sum wraps as unsigned: rA = 0x1000 with field 0xFFFC (-4) gives 0x0FFC, and a
            // preceding imm makes the offset a full 32-bit value.
            uint address = core.ReadRegister(SourceRegisterA) + GetImmediateValue(core);
            // The byte is zero-extended into rD.
            uint value = core.MemorySpace.ReadByte(address);

            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("lbui r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        }
    }
}
