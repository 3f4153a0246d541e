/*
 * Models the data-cache write instruction, accepted only when the immediate field is 0x64. Execute
 * changes no core state, so the instruction just costs one cycle.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Wdc : Instruction {
			#region PublicConstructors
        public Wdc(uint address, uint value)
            : base(address, value) {
                if (ImmediateValue != 0x64) throw new UnknownInstructionException(value);
        }
			#endregion
        #region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion

			#region PublicMethods
        /// <summary>
        /// No data cache is modelled, so invalidating a cache line does nothing.
        /// </summary>
        public override void Execute(Core core) {
        }

        public override string ToString() {
            // Only rA and rB are printed, since the instruction writes no register.
            return String.Format("wdc r{0}, r{1}", SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
