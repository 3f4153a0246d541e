using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Idiv : Instruction {
        #region IdivInstructionKind
        private enum IdivInstructionKind {
            None,
            idiv,
            idivu
        } 
        #endregion
        #region PrivateFields
        private IdivInstructionKind kind; 
        #endregion
        #region PublicProperties
        public override int CycleCount {
            get { return 1; }
        }
			#endregion
			#region PublicConstructors
        public Idiv(uint address, uint value)
            : base(address, value) {
            // Bit 1 selects the unsigned variant. Every word is accepted, so this constructor
            // never throws.
            kind = ((value & 0x2) == 0) ? IdivInstructionKind.idiv : IdivInstructionKind.idivu;
        } 
			#endregion
			#region PublicMethods
        /// <summary>
        /// Executing throws an exception, so division stops the simulation.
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
