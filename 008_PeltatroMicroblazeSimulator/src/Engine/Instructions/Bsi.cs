namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Barrel shift by immediate; bits 10-11 select the kind at decode time.
    /// </summary>
    public class Bsi : Instruction
    {
        private BsiInstructionKind kind;

        private enum BsiInstructionKind
        {
            None,
            bsirl,
            bsira,
            bsill
        };

        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Bsi(uint address, uint value)
            : base(address, value)
        {
            // Value 3 in this field is rejected as an unknown instruction.
            uint s = (value >> 10) & 0x3;

            switch (s)
            {
                case 0: kind = BsiInstructionKind.bsill; break;
                case 1: kind = BsiInstructionKind.bsira; break;
                case 2: kind = BsiInstructionKind.bsill; break;
                default: kind = BsiInstructionKind.None; break;
            }

            if (kind == BsiInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            bool logical = kind == BsiInstructionKind.bsill;
            bool arithmetic = kind == BsiInstructionKind.bsira;

            // The shift amount is taken from the core's imm prefix value.
            int sa = core.ImmediateValue;

            uint valueA = core.ReadRegister(SourceRegisterA);
            uint result = 0;

            if (logical)
            {
            }
            else if (arithmetic)
            {
                if (sa != 0)
                {
                }
                else
                {
                    result = valueA;
                }
            }
            else
            {
                result = (valueA >> sa);
            }
        }

        public override string ToString()
        {
            return string.Format("{0} r{1}, r{2}, r{3}", kind, DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
