/*
 * Models a branch on rA equal to zero with an immediate offset, in plain and delayed forms. The
 * constructor picks beqi or beqid from the low five bits of the destination field and rejects any
 * other value. Execute moves Pc by the immediate or by 4 and records BranchStatus, which
 * CycleCount reads, so the cycle count reflects the last Execute.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Beqi : ConditionalBranchInstruction {
			#region BeqiInstructionKind
        private enum BeqiInstructionKind {
            None,
            beqi,
            beqid
        }
			#endregion
        #region PrivateFields
        private BeqiInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get {
                // A taken branch reports 1 cycle. An untaken one reports 2 for beqid and 3 for
                // beqi.
                if (BranchStatus == Instruction.BranchInstructionCycleCountStatus.BranchTaken) return 1;
                else return (kind == BeqiInstructionKind.beqid ? 2 : 3);
            }
        }
			#endregion
			#region PublicConstructors
        public Beqi(uint address, uint value) : base(address, value) {
            // Only the masked values 16 (beqid) and 0 (beqi) are accepted. A field of 17 gives
            // None, and the constructor throws.
            kind =
                ((DestinationRegister & 31) == 16) ? BeqiInstructionKind.beqid :
                ((DestinationRegister & 31) == 0) ? BeqiInstructionKind.beqi :
                BeqiInstructionKind.None;
            if (kind == BeqiInstructionKind.None) throw new UnknownInstructionException(value);
        }
			#endregion

			#region PublicMethods
        public override void Execute(Core core) {
            uint valueA = core.ReadRegister(SourceRegisterA);
            bool condition = valueA == 0;
            if (condition) {
                // The target is relative to the branch's own address, and the uint addition wraps
                // modulo 2^32.
                core.Pc = core.Pc + GetImmediateValue(core);
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;
                // if taken, also trigger delayed execution
                if(kind == BeqiInstructionKind.beqid) core.DelayedBranchActive = true;
            } else {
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
