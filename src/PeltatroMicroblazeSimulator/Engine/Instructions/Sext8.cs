/*
 * Models sign extension of rA's low byte into rD. The constructor accepts the encoding only when
 * the immediate field is 0x60.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Sext8 : Instruction {
			#region PublicConstructors
        public Sext8(uint address, uint value)
            : base(address, value) {
                // Other immediate values in this opcode group are rejected here rather than at
                // execution time.
                if (ImmediateValue != 0x60) throw new UnknownInstructionException(value);
        }
			#endregion
        #region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion

			#region PublicMethods
        public override void Execute(Core core) {
            uint srcA = core.ReadRegister(SourceRegisterA);
            // Shifting left 24 puts bit 7 into bit 31, and the arithmetic right shift on int
            // copies it back down. So 0x80 becomes 0xFFFFFF80, while 0x7F stays 0x7F.
            uint result = (uint) ((int)(srcA << 24) >> 24); // left then right shift for sign extension
            core.WriteRegister(DestinationRegister, result, Address);
        }

        public override string ToString() {
            return String.Format("sext8 r{0}, r{1}", DestinationRegister, SourceRegisterA);
        } 
			#endregion
    }
}
