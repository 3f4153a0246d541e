/*
 * Break instruction that stores Pc into rD, jumps to the absolute target from GetImmediateValue
 * and raises the core's BreakInProgress flag. It always costs 3 cycles.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Brki : Instruction
    {
        public Brki(uint address, uint value)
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
            // The link holds the address of the brki itself; the target is absolute.
            core.WriteRegister(DestinationRegister, core.Pc, Address);
            // No base is added: a field of 0x18 sends Pc to 0x18 whatever the current Pc.
            core.Pc = GetImmediateValue(core);
            core.BreakInProgress = true;
        }

        public override string ToString()
        {
            return string.Format("brki r{0}, r{1}", DestinationRegister, SourceRegisterB);
        }
    }
}
