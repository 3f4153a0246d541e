/*
 * Models the unconditional register branch in six forms that the constructor chooses from the rA
 * field. The forms cover relative or absolute targets, an optional delay slot, and link forms that
 * save the branch address in rD. Execute derives three flags from the kind, writes the link before
 * touching Pc, sets Pc from rB, and then marks the delayed branch active. CycleCount depends only
 * on the kind: 2 for the delayed forms, 3 for br and bra.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Br : Instruction {
			#region BrInstructionKind
        private enum BrInstructionKind {
            None,
            br,
            bra,
            brd,
            brad,
            brld,
            brald
        } 
			#endregion
        #region PrivateFields
        private BrInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get { return (kind == BrInstructionKind.brad
                || kind == BrInstructionKind.brald
                || kind == BrInstructionKind.brd
                || kind == BrInstructionKind.brld
                ? 2 : 3); 
            }
        }
			#endregion

			#region PublicConstructors
        public Br(uint address, uint value)
            : base(address, value) {
                // The rA field holds option bits, not a register: 0 br, 8 bra, 16 brd, 24 brad, 20
                // brld, 28 brald. Any other value, such as 4, throws.
                kind =
                    SourceRegisterA == 0 ? BrInstructionKind.br :
                    SourceRegisterA == 8 ? BrInstructionKind.bra :
                    SourceRegisterA == 16 ? BrInstructionKind.brd :
                    SourceRegisterA == 24 ? BrInstructionKind.brad :
                    SourceRegisterA == 20 ? BrInstructionKind.brld :
                    SourceRegisterA == 28 ? BrInstructionKind.brald :
                    BrInstructionKind.None;
                if (kind == BrInstructionKind.None) throw new UnknownInstructionException(value);
        }
			#endregion

			#region PublicMethods
        public override void Execute(Core core) {
            bool linkInstruction = kind == BrInstructionKind.brld
                || kind == BrInstructionKind.brald;
            bool absoluteAddressing = kind == BrInstructionKind.bra
                || kind == BrInstructionKind.brad
                || kind == BrInstructionKind.brald;
            bool delayedExecution = kind == BrInstructionKind.brad
                || kind == BrInstructionKind.brald
                || kind == BrInstructionKind.brd
                || kind == BrInstructionKind.brld;

            // The link must be written before Pc changes, because afterwards Pc would hold the
            // target instead of the branch address.
            if (linkInstruction) {
                // The Simulator leaves Pc at this instruction while it executes, so the link is
                // the branch's own address.
                core.WriteRegister(DestinationRegister, core.Pc, Address);
            }

            if (absoluteAddressing) {
                // Absolute forms use rB itself as the target. With rB = 0x100, the branch goes to
                // 0x100 whatever its own address.
                core.Pc = core.ReadRegister(SourceRegisterB);
            } else {
                // The relative target is computed from the branch's own address and wraps modulo
                // 2^32.
                core.Pc = core.Pc + core.ReadRegister(SourceRegisterB);
            }
                
            if (delayedExecution) {
                core.DelayedBranchActive = true;
            }

        }

        public override string ToString() {
            // Only the link forms print rD, since only they write it.
            if (kind == BrInstructionKind.brld || kind == BrInstructionKind.brald) 
                return String.Format("{0} r{1}, r{2}", kind, DestinationRegister, SourceRegisterB);
            else
                return String.Format("{0} r{1}", kind, SourceRegisterB);
        } 
			#endregion
    }
}
