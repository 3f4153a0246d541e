/*
 * Sign-extends the low halfword of rA into rD, in one cycle.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Sext16 : Instruction
    {
        public Sext16(uint address, uint value)
            : base(address, value)
        {
            // Only an encoding whose 16-bit field equals 0x61 is accepted; any other throws
            // UnknownInstructionException.
            if (ImmediateValue != 0x61) throw new UnknownInstructionException(value);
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
            uint valueA = core.ReadRegister(SourceRegisterA);
            // Shifting left 16 and then right 16 as int copies bit 15 upward: 0x0000FFFF gives
            // 0xFFFFFFFF, and 0x12347FFF gives 0x00007FFF.
            uint value = (uint)(((int)(valueA << 16)) >> 16);
            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            return string.Format("sext16 r{0}, r{1}", DestinationRegister, SourceRegisterA);
        }
    }
}
