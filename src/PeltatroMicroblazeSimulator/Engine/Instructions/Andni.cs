/*
 * Executes the AND-with-complemented-immediate instruction in one cycle. The immediate from
 * GetImmediateValue is inverted, ANDed with rA, and the result goes to rD through the core.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Andni : Instruction {
			#region PublicConstructors
        public Andni(uint address, uint value) : base(address, value) {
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
            // Inverting first clears in rA exactly the bits set in the immediate. For rA 0xFF and
            // immediate 0x0F, the result is 0xF0.
            uint notImm = ~imm;
            uint result = srcA & notImm;
            core.WriteRegister(DestinationRegister, result, Address);

        }

        public override string ToString() {
            return String.Format("andni r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
