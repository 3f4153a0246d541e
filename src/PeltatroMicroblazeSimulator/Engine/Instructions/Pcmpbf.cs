using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Pcmpbf : Instruction {
			#region PublicConstructors
        public Pcmpbf(uint address, uint value) : base(address, value) {
        }
			#endregion
        #region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion
			#region PublicMethods
        /// <summary>
        /// rD is the position (1 for the most significant byte to 4 for the least) of the first
        /// byte that is equal in rA and rB, or 0 when no byte is.
        /// </summary>
        public override void Execute(Core core) {
            uint srcA = core.ReadRegister(SourceRegisterA);
            uint srcB = core.ReadRegister(SourceRegisterB);

            uint result = 0;
            for (int position = 1; position <= 4 && result == 0; position++) {
                int shift = 32 - 8 * position;
                if (((srcA >> shift) & 0xFF) == ((srcB >> shift) & 0xFF)) result = (uint)position;
            }
            core.WriteRegister(DestinationRegister, result, Address);
        }

        public override string ToString() {
            return String.Format("pcmpbf r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
