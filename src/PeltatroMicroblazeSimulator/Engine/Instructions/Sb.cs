/*
 * Models the byte store in one cycle: the low byte of rD goes through the core's memory space to
 * address rA + rB.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Sb : Instruction {
			#region PublicConstructors
        public Sb(uint address, uint value) : base(address, value) {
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
            uint registerD = core.ReadRegister(DestinationRegister);

            // The uint sum wraps modulo 2^32, so 0xFFFFFFFF plus 2 addresses byte 1.
            uint effectiveAddress = srcA + srcB;
            
            // The cast keeps only the low 8 bits, so rD 0x1234 stores 0x34. MemorySpace throws
            // when no registered segment covers the address.
            core.MemorySpace.WriteByte(effectiveAddress, (byte) registerD);
        }

        public override string ToString() {
            return String.Format("sb r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        } 
			#endregion
    }
}
