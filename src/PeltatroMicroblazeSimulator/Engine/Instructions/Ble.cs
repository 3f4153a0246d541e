/*
 * Decodes the ble and bled forms, then branches relative to the instruction's own address when rA,
 * read as signed, is zero or negative. CycleCount depends on the BranchStatus that the last
 * Execute left.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Branch if rA is zero or negative as a signed value, with the offset taken from rB.
    /// </summary>
    public class Ble : ConditionalBranchInstruction
    {
        private BleInstructionKind kind;

        private enum BleInstructionKind
        {
            None,
            ble,
            bled
        };

        public override int CycleCount
        {
            get
            {
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                // A taken branch costs 2 cycles in the delayed form and 3 in the plain form. A
                // branch not taken costs 1 either way.
                return (kind == BleInstructionKind.bled) ? 2 : 3;
            }
        }

        public Ble(uint address, uint value)
            : base(address, value)
        {
            // Destination field 19 selects the delayed form and 3 the plain form; any other value
            // is rejected below.
            kind = ((DestinationRegister == 19) ? BleInstructionKind.bled :
                            ((DestinationRegister == 3) ? BleInstructionKind.ble :
                                BleInstructionKind.None));

            if (kind == BleInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            // The cast makes the test signed: 0xFFFFFFFF becomes -1, so the branch is taken.
            int valueA = (int)core.ReadRegister(SourceRegisterA);
            uint valueB = core.ReadRegister(SourceRegisterB);

            if (valueA <= 0)
            {
                // Pc still holds this instruction's address, so the target is that address plus
                // rB. The uint sum wraps, so rB = 0xFFFFFFF8 moves back 8 bytes.
                core.Pc = core.Pc + valueB;
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                // Simulator.Step sees this flag, runs the word at pc + 4 and then restores the
                // branch target.
                if (kind == BleInstructionKind.bled) core.DelayedBranchActive = true;
            }
            else
            {
                core.Pc += 4;
                BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} r{1}, r{2}", kind, SourceRegisterA, SourceRegisterB);
        }
    }
}
