namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Rtid : Instruction
    {
        public Rtid(uint address, uint value)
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

            // The return from interrupt goes to rA plus the immediate and enables interrupts again.
            core.Pc = (registerA + immediateValue);
            core.InterruptEnable = true;
            // As a delayed return, the instruction after rtid still runs before control reaches
            // the target.
            core.DelayedBranchActive = true;
        }

        public override string ToString()
        {
            return string.Format("rtid r{0}, {1}", SourceRegisterA, ImmediateValue);
        }
    }
}
