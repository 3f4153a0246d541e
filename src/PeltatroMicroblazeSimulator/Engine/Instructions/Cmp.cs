/*
 * Models compare in signed and unsigned forms, selected by the two lowest instruction bits.
 * Execute computes rB minus rA, then overwrites bit 31 of that difference with the comparison
 * outcome. The sign bit of rD ends up clear when rA <= rB and set otherwise.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Cmp : Instruction {
        #region CmpInstructionKind
        private enum CmpInstructionKind {
            None,
            cmp,
            cmpu
        } 
        #endregion
        #region PrivateFields
        private CmpInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion
			#region PublicConstructors
        public Cmp(uint address, uint value)
            : base(address, value) {
                // Value 1 selects cmp and 3 selects cmpu. Values 0 or 2 throw
                // UnknownInstructionException.
                uint compareType = (value) & 0x3;
                kind =
                    compareType == 1 ? CmpInstructionKind.cmp :
                    compareType == 3 ? CmpInstructionKind.cmpu :
                    CmpInstructionKind.None;
                if (kind == CmpInstructionKind.None) throw new UnknownInstructionException(value);
        }

        #endregion

			#region PublicMethods
        public override void Execute(Core core) {
            uint srcA = core.ReadRegister(SourceRegisterA);
            uint srcB = core.ReadRegister(SourceRegisterB);

            // Adding the inverted rA plus one is two's complement subtraction. For rB 5 and rA 7,
            // the result is 0xFFFFFFFE, which is -2.
            uint diff = srcB + (~srcA) + 1; // assembler => rsubk dest, srcB, srcC

            if(kind == CmpInstructionKind.cmpu) {
                // Only bit 31 changes, and the lower 31 bits keep the difference. For rA 1 and rB
                // 0xFFFFFFFF, cmpu clears the sign bit (0x7FFFFFFE), while cmp reads rB as -1 and
                // sets it (0xFFFFFFFE).
                if (srcA <= srcB) diff &= 0x7FFFFFFF;
                else diff |= 0x80000000;
            } else { // signed comparison 
                if ((int)srcA <= (int)srcB) diff &= 0x7FFFFFFF;
                else diff |= 0x80000000;

            }
            core.WriteRegister(DestinationRegister, diff, Address);
        }

        public override string ToString() {
            return String.Format("{0} r{1}, r{2}, r{3}",
                kind,
                DestinationRegister,
                SourceRegisterA,
                SourceRegisterB);
        } 
			#endregion
    }
}
