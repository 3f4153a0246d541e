using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Wdc : Instruction {
			#region PublicConstructors
        public Wdc(uint address, uint value)
            : base(address, value) {
                // The immediate field must be exactly 0x64; any other value is rejected while
                // decoding.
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
        /// Executing throws an exception, so the simulation stops at wdc.
        /// </summary>
        public override void Execute(Core core) {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ToString() {
            return String.Format("wdc r{0}, r{1}", SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
