/*
 * Prefix instruction that only records its sign-extended 16-bit field in the core and sets
 * ImmediateValueSet. GetImmediateValue in a following immediate instruction then uses that value
 * as the upper half of a 32-bit value.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Imm : Instruction
    {
        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Imm(uint address, uint value)
            : base(address, value)
        {
        }

        public override void Execute(Core core)
        {
            core.ImmediateValue = ImmediateValue;
            core.ImmediateValueSet = true;
        }

        public override string ToString()
        {
            return string.Format("imm {0}", ImmediateValue);
        }
    }
}
