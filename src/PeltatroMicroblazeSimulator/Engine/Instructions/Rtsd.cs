/*
 * Returns from a subroutine by jumping to rA plus the immediate as a delayed branch, in two
 * cycles.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Rtsd : Instruction
    {
        public Rtsd(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 2; }
        }

        public override void Execute(Core core)
        {
            uint registerA = core.ReadRegister(SourceRegisterA);
            uint immediateValue = GetImmediateValue(core);

            // The uint sum wraps past 0xFFFFFFFF, and it replaces Pc outright instead of being
            // added to it.
            core.Pc = (registerA + immediateValue);
            core.DelayedBranchActive = true;
        }

        public override string ToString()
        {
            return string.Format("rtsd r{0}, {1}", SourceRegisterA, ImmediateValue);
        }
    }
}
