using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Bs : Instruction {
        #region BsInstructionKind
        private enum BsInstructionKind {
            None,
            bsrl,
            bsra,
            bsll
        } 
        #endregion
        #region PrivateFields
        private BsInstructionKind kind; 
        #endregion
			#region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion

			#region PublicConstructors
        /// <summary>
        /// Bits 11 to 18 select the shift kind. Any other value makes the constructor throw, so an
        /// unrecognised word never becomes a Bs instance.
        /// </summary>
        public Bs(uint address, uint value)
            : base(address, value) {
                uint prefix = (value >> 11) & 0xFF;
                WriteToConsoleAsBinary();
                kind =
                    prefix == 0 ? BsInstructionKind.bsll :
                    prefix == 1 ? BsInstructionKind.bsra :
                    prefix == 2 ? BsInstructionKind.bsll :
                    BsInstructionKind.None;
                if (kind == BsInstructionKind.None) throw new UnknownInstructionException(value);
        }
        
			#endregion
			#region PublicMethods
        /// <summary>
        /// Executing throws an exception, so a program that reaches this instruction stops the
        /// simulation.
        /// </summary>
        public override void Execute(Core core) {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ToString() {
            return String.Format("{0} r{1}, r{2}, r{3}",
                kind,
                DestinationRegister,
                SourceRegisterA,
                SourceRegisterB);
        } 
			#endregion
    }
}
