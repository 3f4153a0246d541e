namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Branch if rA is zero, with the offset taken from rB; the destination field selects the
    /// plain or delayed form.
    /// </summary>
    public class Beq : ConditionalBranchInstruction
    {
        private BeqInstructionKind kind;

        private enum BeqInstructionKind
        {
            None,
            beq,
            beqd
        };

        public override int CycleCount
        {
            get
            {
                // A branch that is not taken costs one cycle regardless of kind.
                if (BranchStatus == BranchInstructionCycleCountStatus.BranchNotTaken) return 1;

                return (kind == BeqInstructionKind.beqd) ? 2 : 3;
            }
        }

        public Beq(uint address, uint value)
            : base(address, value)
        {
            // Destination field 16 selects the delayed form and 0 the plain form; any other value
            // is rejected below.
            kind = ((DestinationRegister == 16) ? BeqInstructionKind.beqd :
                            ((DestinationRegister == 0) ? BeqInstructionKind.beq :
                                BeqInstructionKind.None));

            if (kind == BeqInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            uint valueA = core.ReadRegister(SourceRegisterA);
            uint valueB = core.ReadRegister(SourceRegisterB);

            if (valueA == 0)
            {
                core.Pc = core.Pc + valueB;
                BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

                if (kind == BeqInstructionKind.beqd) core.DelayedBranchActive = true;
            }
            else
            {
                // When not taken, execution falls through to the next 4-byte instruction.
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
