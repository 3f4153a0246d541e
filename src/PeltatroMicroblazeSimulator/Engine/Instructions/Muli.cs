/*
 * Multiplies rA by the immediate and writes the low 32 bits to rD in one cycle.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Muli : Instruction
    {
        public Muli(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 1; }
        }

        public override void Execute(Core core)
        {
            uint registerA = core.ReadRegister(SourceRegisterA);
            uint immediateValue = GetImmediateValue(core);

            // Both operands are uint, so the product wraps to 32 bits before it widens to ulong:
            // 0x10000 times 0x10000 yields 0.
            ulong result = registerA * immediateValue;
            core.WriteRegister(DestinationRegister, (uint)result, Address);
        }

        public override string ToString()
        {
            return string.Format("muli r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        }
    }
}
