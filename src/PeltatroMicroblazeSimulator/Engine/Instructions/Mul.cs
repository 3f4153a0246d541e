/*
 * Models the 32-bit multiply: the low 32 bits of rA times rB are written to rD in one cycle.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Mul : Instruction {
			#region PublicConstructors
        public Mul(uint address, uint value)
            : base(address, value) {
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
            // Both operands are uint, so the product wraps to 32 bits before widening to ulong.
            // For example, 0x10000 * 0x10000 stores 0.
            ulong product = srcA * srcB;
            core.WriteRegister(DestinationRegister, (uint)product, Address);
        }

        public override string ToString() {
            return String.Format("mul r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
