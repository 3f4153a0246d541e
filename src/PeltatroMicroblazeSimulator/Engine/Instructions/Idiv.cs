/*
 * Models integer division in signed and unsigned form. The constructor reads one instruction bit
 * to choose the variant and never rejects an encoding. Execute reads both source registers,
 * divides according to the kind, and writes rD on every path, so even a zero divisor overwrites
 * it.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Idiv : Instruction {
        #region IdivInstructionKind
        private enum IdivInstructionKind {
            None,
            idiv,
            idivu
        } 
        #endregion
        #region PrivateFields
        private IdivInstructionKind kind; 
        #endregion
        #region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion
			#region PublicConstructors
        public Idiv(uint address, uint value)
            : base(address, value) {
            // Bit 1 clear gives idiv and bit 1 set gives idivu. A value whose low bits are binary
            // 10 is idivu.
            kind = ((value & 0x2) == 0) ? IdivInstructionKind.idiv : IdivInstructionKind.idivu;
        } 
			#endregion
			#region PublicMethods
        /// <summary>
        /// rD = rB / rA. Division by zero gives 0 and sets the division-by-zero flag.
        /// </summary>
        public override void Execute(Core core) {
            uint srcA = core.ReadRegister(SourceRegisterA);
            uint srcB = core.ReadRegister(SourceRegisterB);
            // This initial 0 is what rD receives when the divisor is zero.
            uint result = 0;

            // The signed path truncates toward zero, so -7 / 2 gives -3, stored as 0xFFFFFFFD. The
            // unsigned path divides the raw words.
            if (srcA == 0) core.DivisionByZero = true;
            else if (kind == IdivInstructionKind.idivu) result = srcB / srcA;
            // Divided as long, so -2^31 / -1 wraps to -2^31 instead of throwing.
            else result = (uint)((long)(int)srcB / (int)srcA);

            core.WriteRegister(DestinationRegister, result, Address);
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
