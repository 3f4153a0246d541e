/*
 * Decodes and runs a barrel shift. The constructor fixes the shift kind from two bits of the
 * instruction word. Execute then shifts rA by an amount taken from rB and writes the result to rD
 * through the core. Every kind costs one cycle.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Bs : Instruction {
        #region BsInstructionKind
        private enum BsInstructionKind {
            None,
            bsrl,
            bsra,
            bsll
        } 
        #endregion
        #region PrivateFields
        private BsInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion

			#region PublicConstructors
        /// <summary>
        /// Bits 9 and 10 select the shift kind (bit 10 left, bit 9 arithmetic). Value 3 makes the
        /// constructor throw, so an unrecognised word never becomes a Bs instance.
        /// </summary>
        public Bs(uint address, uint value)
            : base(address, value) {
                // For example, a word with only bit 10 set gives (0x400 >> 9) & 3 = 2, which
                // selects bsll.
                uint shiftType = (value >> 9) & 0x3;
                kind =
                    shiftType == 0 ? BsInstructionKind.bsrl :
                    shiftType == 1 ? BsInstructionKind.bsra :
                    shiftType == 2 ? BsInstructionKind.bsll :
                    BsInstructionKind.None;
                if (kind == BsInstructionKind.None) throw new UnknownInstructionException(value);
        }
        
			#endregion
			#region PublicMethods
        /// <summary>
        /// Shifts rA by the low 5 bits of rB.
        /// </summary>
        public override void Execute(Core core) {
            uint valueA = core.ReadRegister(SourceRegisterA);
            // Only shift amounts 0 to 31 are used, so rB = 33 shifts by 1.
            int sa = (int)(core.ReadRegister(SourceRegisterB) & 0x1F);
            // For bsra, the value is cast to int so that the shift copies in the sign bit. For
            // example, 0x80000000 shifted by 4 gives 0xF8000000, while bsrl gives 0x08000000.
            uint result =
                kind == BsInstructionKind.bsll ? valueA << sa :
                kind == BsInstructionKind.bsra ? (uint)((int)valueA >> sa) :
                valueA >> sa;
            core.WriteRegister(DestinationRegister, result, Address);
        }

        public override string ToString() {
            // The enum name of the kind is used as the mnemonic.
            return String.Format("{0} r{1}, r{2}, r{3}",
                kind,
                DestinationRegister,
                SourceRegisterA,
                SourceRegisterB);
        } 
			#endregion
    }
}
