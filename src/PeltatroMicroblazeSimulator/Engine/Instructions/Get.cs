/*
 * Decodes the FSL get family into one of four variants from bits 12 to 15 of the instruction. The
 * text form shows the destination register and the channel number taken from the low bits.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Get : Instruction {
        #region GetInstructionKind
        private enum GetInstructionKind {
            None,
            get,
            nget,
            cget,
            ncget
        } 
        #endregion
        #region PrivateFields
        private GetInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get { return 2; }
        }
        public uint FslChannel {
            // The channel is the three lowest instruction bits, so it ranges from 0 to 7, and
            // higher bits do not affect it.
            get { return (Value & 0x7); }
        }
			#endregion

			#region PublicConstructors
        public Get(uint address, uint value) : base(address, value) {
            // Only bits 12 to 15 are tested: 0x0 get, 0x4 nget, 0x2 cget, 0x6 ncget. Any other
            // pattern, such as 0x8000, throws UnknownInstructionException.
            uint bitPattern = (value & 0xF000);
            kind =
                (bitPattern == 0x0000) ? GetInstructionKind.get :
                (bitPattern == 0x4000) ? GetInstructionKind.nget :
                (bitPattern == 0x2000) ? GetInstructionKind.cget :
                (bitPattern == 0x6000) ? GetInstructionKind.ncget :
                GetInstructionKind.None;
            if (kind == GetInstructionKind.None) throw new UnknownInstructionException(value);
        }
			#endregion
			#region PublicMethods
        public override void Execute(Core core) {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ToString() {
            return String.Format("{0} r{1}, {2}", kind, DestinationRegister, FslChannel);
        } 
			#endregion

    }
}
