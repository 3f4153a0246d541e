/*
 * Models shift right through carry. rA moves right one bit, the old carry enters bit 31, and the
 * bit shifted out becomes the new carry. The constructor accepts only immediate field 0x21.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions {
    public class Src : Instruction {
			#region PublicConstructors
        public Src(uint address, uint value)
            : base(address, value) {
                if (ImmediateValue != 0x21) throw new UnknownInstructionException(value);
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

            bool carry = ((srcA & 0x01) != 0); // is the last bit a 1?
            uint result = srcA >> 1;
            // Carry is read here, before it is updated below, so bit 31 gets the previous carry.
            // With carry set, rA 0x3 gives 0x80000001 and carry stays set.
            if (core.ArithmeticCarry) { result |= 0x80000000; }
            core.WriteRegister(DestinationRegister, result, Address);
            // The new carry is the old bit 0 of rA. For rA 0x2 it becomes false.
            if (carry) core.ArithmeticCarry = true;
            else core.ArithmeticCarry = false;
        }

        public override string ToString() {
            return String.Format("src r{0}, r{1}", DestinationRegister, SourceRegisterA);
        } 
			#endregion
    }
}
