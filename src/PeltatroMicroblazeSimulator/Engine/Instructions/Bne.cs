/*
 * Branch taken when rA is nonzero, adding rB to Pc; otherwise Pc advances by 4 to the next word.
 * rD 1 decodes as bne and rD 17 as bned, which also raises DelayedBranchActive when taken; other
 * rD values throw.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Bne : ConditionalBranchInstruction
    {
        private BneInstructionKind kind;

        private enum BneInstructionKind
        {
            None,
            bne,
            bned
        };

        public override int CycleCount
        {
            get
            {
                // Not taken is 1 cycle; taken, including the Undetermined state before any
                // Execute, is 2 for bned and 3 for bne.
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                return (kind == BneInstructionKind.bned) ? 2 : 3;
            }
        }

        public Bne(uint address, uint value)
            : base(address, value)
        {
            kind = ((DestinationRegister == 17) ? BneInstructionKind.bned :
                            ((DestinationRegister == 1) ? BneInstructionKind.bne :
                                BneInstructionKind.None));

            if (kind == BneInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            uint valueA = core.ReadRegister(SourceRegisterA);
            uint valueB = core.ReadRegister(SourceRegisterB);

            if (valueA != 0)
            {
                // rB is added as unsigned, so a negative offset wraps: 0xFFFFFFFC moves Pc back 4.
                core.Pc = core.Pc + valueB;
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BneInstructionKind.bned) core.DelayedBranchActive = true;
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
