/*
 * Models OR with an immediate in one cycle. rA is ORed with the value from GetImmediateValue and
 * the result is written to rD.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Ori : Instruction {
			#region PublicConstructors
        public Ori(uint address, uint value) : base(address, value) {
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
            // OR can only set bits. rA 0xF0 with immediate 0x0F gives 0xFF, and a zero immediate
            // copies rA.
            uint result = srcA | imm;
            core.WriteRegister(DestinationRegister, result, Address);
        }

        public override string ToString() {
            return String.Format("ori r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
        } 
			#endregion
    }
}
