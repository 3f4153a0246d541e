namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Break to the absolute address in rB, saving the break's own address in rD; its cost is
    /// fixed at 3 cycles.
    /// </summary>
    public class Brk : Instruction
    {
        public Brk(uint address, uint value)
            : base(address, value)
        {
        }

        public override int CycleCount
        {
            get
            {
                return 3;
            }
        }

        public override void Execute(Core core)
        {
            // The link is written before Pc changes, so it holds the address of the brk itself.
            core.WriteRegister(DestinationRegister, core.Pc, Address);
            core.Pc = core.ReadRegister(SourceRegisterB);
            core.BreakInProgress = true;
        }

        public override string ToString()
        {
            return string.Format("brk r{0}, r{1}", DestinationRegister, SourceRegisterB);
        }
    }
}
