/*
 * Models the equality pattern compare in one cycle. rD becomes 1 when rA and rB hold the same 32
 * bits and 0 otherwise.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Pcmpeq : Instruction {
			#region PublicConstructors
        public Pcmpeq(uint address, uint value) : base(address, value) {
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
            uint srcB = core.ReadRegister(SourceRegisterB);

            // The whole word is compared with no sign handling, and rD is written on both paths.
            // Operands 5 and 5 give 1; 5 and 6 give 0.
            if(srcA == srcB) core.WriteRegister(DestinationRegister, 1, Address);
            else core.WriteRegister(DestinationRegister, 0, Address);
        }

        public override string ToString() {
            return String.Format("pcmpeq r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
