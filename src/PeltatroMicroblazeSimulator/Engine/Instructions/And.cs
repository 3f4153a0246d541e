/*
 * Bitwise AND of rA and rB into rD in one cycle, passing the instruction's own address to
 * WriteRegister along with the result; for example 0xF0F0 & 0x0FF0 gives 0x00F0.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class And : Instruction
    {
        public And(uint address, uint value)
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
            uint a = core.ReadRegister(SourceRegisterA);
            uint b = core.ReadRegister(SourceRegisterB);

            core.WriteRegister(DestinationRegister, a & b, Address);
        }

        public override string ToString()
        {
            return string.Format("and r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
