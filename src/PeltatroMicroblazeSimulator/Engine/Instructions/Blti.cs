/*
 * Immediate form of the less-than branch: when rA is negative as a signed value, Pc moves by the
 * immediate. GetImmediateValue widens that immediate to 32 bits after a preceding imm, or
 * sign-extends it otherwise. rD 2 is blti, rD 18 is bltid, and anything else throws.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Blti : ConditionalBranchInstruction
    {
        private BltiInstructionKind kind;

        private enum BltiInstructionKind
        {
            None,
            blti,
            bltid
        };

        public override int CycleCount
        {
            get
            {
                // 1 cycle when not taken; when taken, or not yet executed, 2 for bltid and 3 for
                // blti.
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                return (kind == BltiInstructionKind.bltid) ? 2 : 3;
            }
        }

        public Blti(uint address, uint value)
            : base(address, value)
        {
            kind = ((DestinationRegister == 2) ? BltiInstructionKind.blti :
                            ((DestinationRegister == 18) ? BltiInstructionKind.bltid :
                                BltiInstructionKind.None));

            if (kind == BltiInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            int valueA = (int)core.ReadRegister(SourceRegisterA);

            if (valueA < 0)
            {
                // After imm 0x0001, an offset field of 0x0010 moves Pc by 0x00010010; without the
                // imm, 0xFFF0 moves it back by 16.
                core.Pc = core.Pc + GetImmediateValue(core);
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BltiInstructionKind.bltid) core.DelayedBranchActive = true;
            }
            else
            {
                core.Pc += 4;
                BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
            }
        }

        public override string ToString()
        {
            // Shows only the 16-bit field, not any value combined with a preceding imm.
            return string.Format("{0} r{1}, {2}", kind, SourceRegisterA, ImmediateValue);
        }
    }
}
