/*
 * Stores the low halfword of rD at rA plus the immediate, forced to an even address.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Shi : Instruction
    {
        public Shi(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 1; }
        }

        public override void Execute(Core core)
        {
            // Masking clears bit 0, so a computed address of 0x1003 stores at 0x1002.
            uint effectiveAddress = (core.ReadRegister(SourceRegisterA) + GetImmediateValue(core)) & 0xFFFFFFFE;
            uint registerD = core.ReadRegister(DestinationRegister);
            // The ushort cast keeps the low 16 bits of rD and drops the upper half.
            core.MemorySpace.WriteHalfword(effectiveAddress, (ushort)registerD);
        }

        public override string ToString()
        {
            return string.Format("shi r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        }
    }
}
