/*
 * Immediate form of the nonzero branch: when rA is not 0, Pc moves by the offset from
 * GetImmediateValue. That offset is 32 bits built from a preceding imm, or else the sign-extended
 * 16-bit field. rD 1 is bnei and rD 17 is bneid.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Bnei : ConditionalBranchInstruction
    {
        private BneiInstructionKind kind;

        private enum BneiInstructionKind
        {
            None,
            bnei,
            bneid
        };

        public override int CycleCount
        {
            get
            {
                // 1 cycle when not taken; when taken or still Undetermined, 2 for bneid and 3 for
                // bnei.
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                return (kind == BneiInstructionKind.bneid) ? 2 : 3;
            }
        }

        public Bnei(uint address, uint value)
            : base(address, value)
        {
            kind = ((DestinationRegister == 1) ? BneiInstructionKind.bnei :
                            ((DestinationRegister == 17) ? BneiInstructionKind.bneid :
                                BneiInstructionKind.None));

            // Any rD other than 1 or 17 is rejected with UnknownInstructionException.
            if (kind == BneiInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            uint valueA = core.ReadRegister(SourceRegisterA);

            if (valueA != 0)
            {
                // With rA = 5 and field 0x0008, Pc rises by 8; with rA = 0 it falls through to Pc
                // + 4.
                core.Pc = core.Pc + GetImmediateValue(core);
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BneiInstructionKind.bneid) core.DelayedBranchActive = true;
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
    }
}
