/*
 * Models the branch taken when rA is less than or equal to zero, with an immediate offset, in
 * plain and delayed forms. The constructor accepts only destination field 3 (blei) or 19 (bleid).
 * Execute compares rA as signed, sets Pc to the immediate-relative target or the next instruction,
 * and stores BranchStatus for CycleCount.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Blei : ConditionalBranchInstruction {
			#region BleiInstructionKind
        private enum BleiInstructionKind {
            None,
            blei,
            bleid
        } 
			#endregion
        #region PrivateFields
        private BleiInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get {
                if (BranchStatus == Instruction.BranchInstructionCycleCountStatus.BranchTaken) return 1;
                else return (kind == BleiInstructionKind.bleid ? 2 : 3);
            }
        }
			#endregion

			#region PublicConstructors
        public Blei(uint address, uint value) : base(address, value) {
            // Unlike Beqi, the whole field is compared without masking. Any other value, such as
            // 4, throws UnknownInstructionException.
            kind = (DestinationRegister == 3) ? BleiInstructionKind.blei : (DestinationRegister == 19) ? BleiInstructionKind.bleid : BleiInstructionKind.None;
            if (kind == BleiInstructionKind.None) throw new UnknownInstructionException(value);
        }
			#endregion

			#region PublicMethods
        public override void Execute(Core core) {
            // The cast makes 0x80000000 read as -2^31, so that value takes the branch, while
            // 0x7FFFFFFF does not.
            int valueA = (int) core.ReadRegister(SourceRegisterA);
            // The branch is taken when isGT_0 is false, which means rA <= 0 compared as a
            // signed value.
            bool isGT_0 = valueA > 0;
            if (!isGT_0) {
                core.Pc = core.Pc + GetImmediateValue(core);
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;
                // if taken, also trigger delayed execution
                if (kind == BleiInstructionKind.bleid) core.DelayedBranchActive = true;
            } else {
                // The untaken path advances Pc by one 4-byte instruction.
                core.Pc += 4;
                BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
            }
        }

        public override string ToString() {
            return String.Format("{0} r{1}, {2}", kind, SourceRegisterA, ImmediateValue);
        }
			#endregion
    }
}
