/*
 * Conditional branch taken when rA, read as signed, is below zero, in which case rB is added to
 * Pc. The rD field picks the plain or delayed form, and the delayed form raises the core's
 * DelayedBranchActive flag when it branches.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Blt : ConditionalBranchInstruction
    {
        private BltInstructionKind kind;

        private enum BltInstructionKind
        {
            None,
            blt,
            bltd
        };

        public override int CycleCount
        {
            get
            {
                // Not taken costs 1 cycle, and taken costs 2 delayed or 3 plain; the Undetermined
                // state before any Execute also counts as taken.
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                return (kind == BltInstructionKind.bltd) ? 2 : 3;
            }
        }

        public Blt(uint address, uint value)
            : base(address, value)
        {
            // rD 18 decodes as bltd and rD 2 as blt; any other value throws
            // UnknownInstructionException.
            kind = ((DestinationRegister == 18) ? BltInstructionKind.bltd :
                            ((DestinationRegister == 2) ? BltInstructionKind.blt :
                                BltInstructionKind.None));

            if (kind == BltInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            int valueA = (int)core.ReadRegister(SourceRegisterA);
            uint valueB = core.ReadRegister(SourceRegisterB);

            if (valueA < 0)
            {
                // rB is added as unsigned, so 0xFFFFFFF8 wraps around to step back 8 bytes.
                core.Pc = core.Pc + valueB;
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BltInstructionKind.bltd) core.DelayedBranchActive = true;
            }
            else
            {
                core.Pc += 4;
                BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} r{1}, r{2}", kind, SourceRegisterA, SourceRegisterB);
        }
    }
}
