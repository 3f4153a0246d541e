/*
 * Stores rD as a full word at rA plus the immediate, first rounding the address down to a multiple
 * of 4.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Swi : Instruction {

			#region PublicConstructors
        public Swi(uint address, uint value) : base(address, value) {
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
            uint imm = GetImmediateValue(core);

            // The sum wraps modulo 2^32. For example, rA = 0x1002 and imm = 5 give 0x1007, which
            // the mask turns into 0x1004.
            uint effectiveAddress = srcA + imm;
            
            // Mod 4
            uint alignedAddress = effectiveAddress & 0xFFFFFFFC;
            // read value
            uint registerD = core.ReadRegister(DestinationRegister);

            core.MemorySpace.WriteWord(alignedAddress, registerD);

        }

        public override string ToString() {
            // The text shows the ImmediateValue field, while Execute takes the value from
            // GetImmediateValue(core).
            return String.Format("swi r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        } 
			#endregion
    }
}
