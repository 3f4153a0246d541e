/*
 * Decodes a shift-by-immediate word into one of three shift kinds at construction, then on
 * execution shifts register A by the word's low five bits and writes the result to the destination
 * register with the instruction's address.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Barrel shift by immediate; bits 9-10 select the kind at decode time.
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
            uint shiftType = (value >> 9) & 0x3;

            switch (shiftType)
            {
                case 0: kind = BsiInstructionKind.bsirl; break;
                case 1: kind = BsiInstructionKind.bsira; break;
                case 2: kind = BsiInstructionKind.bsill; break;
                default: kind = BsiInstructionKind.None; break;
            }

            // Throwing here means an invalid word never yields an instruction object, so Execute
            // never sees None.
            if (kind == BsiInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            bool left = kind == BsiInstructionKind.bsill;
            bool arithmetic = kind == BsiInstructionKind.bsira;

            // The shift amount is the low 5 bits of the word.
            int sa = (int)(Value & 0x1F);

            uint valueA = core.ReadRegister(SourceRegisterA);
            uint result = 0;

            if (left)
            {
                result = (valueA << sa);
            }
            else if (arithmetic)
            {
                // Casting to int makes >> copy the sign bit, e.g. 0x80000000 shifted by 4 gives
                // 0xF8000000; the cast back keeps those bits.
                result = (uint)((int)valueA >> sa);
            }
            else
            {
                // Unsigned shift fills with zeros, so the same input gives 0x08000000.
                result = (valueA >> sa);
            }
            core.WriteRegister(DestinationRegister, result, Address);
        }

        public override string ToString()
        {
            // The shift amount is printed straight from the word, without the register prefix.
            return string.Format("{0} r{1}, r{2}, {3}", kind, DestinationRegister, SourceRegisterA, Value & 0x1F);
        }
    }
}
