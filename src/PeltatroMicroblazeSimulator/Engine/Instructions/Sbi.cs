/*
 * Stores the low byte of rD at rA plus the immediate offset, in one cycle; here rD names the
 * source, not a destination.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Sbi : Instruction
    {
        public Sbi(uint address, uint value)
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
            // A preceding imm widens the offset to 32 bits through GetImmediateValue.
            uint address = core.ReadRegister(SourceRegisterA) + GetImmediateValue(core);
            uint sourceValue = core.ReadRegister(DestinationRegister);
            // Higher bits are dropped: 0x12345678 stores 0x78.
            byte value = (byte)(sourceValue & 0xFF);

            core.MemorySpace.WriteByte(address, value);
        }

        public override string ToString()
        {
            return string.Format("sbi r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        }
    }
}
