/*
 * Models the branch-if-greater-than-zero-immediate instruction in its plain and delayed forms,
 * with the form chosen from the rD field at construction. Execute compares rA as a signed value,
 * moves Pc and records whether the branch was taken, and CycleCount then reads that record.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Bgti : ConditionalBranchInstruction
    {
        private BgtiInstructionKind kind;

        public override int CycleCount 
        {
            get 
            {
                // A taken branch costs 1 cycle; a branch not taken costs 2 for bgtid and 3 for
                // bgti, so the value depends on the last Execute.
                if( BranchStatus == BranchInstructionCycleCountStatus.BranchTaken )
                    return 1;
            else
                   return kind == BgtiInstructionKind.bgtid ? 2 : 3;
           }
        }

        public Bgti(uint address, uint value)
            : base(address, value)
        {
            // rD 0x04 is bgti, and 0x14, which adds the delay bit 4, is bgtid; any other rD
            // throws.
            kind = DestinationRegister == 0x4 ? BgtiInstructionKind.bgti : (DestinationRegister == 0x14 ? BgtiInstructionKind.bgtid : BgtiInstructionKind.None);

            if (kind == BgtiInstructionKind.None)
                throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            // The cast makes the test signed, so 0x80000000 reads as negative and does not branch.
            int value = (int)core.ReadRegister(SourceRegisterA);
            if (value > 0)
            {
                // The offset is added to the Pc of this branch itself, whereas the not-taken path
                // just steps 4 bytes.
                core.Pc = core.Pc + GetImmediateValue(core);
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BgtiInstructionKind.bgtid)
                    core.DelayedBranchActive = true;
            }
            else
            {
                core.Pc += 4;
                BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} r{1}, {2}", kind, SourceRegisterA, ImmediateValue);
        }

        private enum BgtiInstructionKind
        {
            None = 0,
            bgti = 1,
            bgtid = 2,
        }
    }
}
