using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Rtbd : Instruction
    {
        public Rtbd(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 2; }
        }

        public override void Execute(Core core)
        {
            // The return from break goes to rA plus the immediate and ends the break; the
            // instruction after rtbd still runs before control reaches the target.
            core.Pc = core.ReadRegister(SourceRegisterA) + GetImmediateValue(core);
            core.BreakInProgress = false;
            core.DelayedBranchActive = true;
        }

        public override string ToString()
        {
            return string.Format("rtbd r{0}, {1}", SourceRegisterA, ImmediateValue);
        }
    }
}
