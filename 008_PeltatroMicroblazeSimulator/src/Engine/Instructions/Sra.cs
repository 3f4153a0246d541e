namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Sra : Instruction
    {
        public Sra(uint address, uint value)
            : base(address, value)
        {
            // Only the sra encoding of the shared 0x24 opcode is accepted.
            if (ImmediateValue != 0x01)
                throw new UnknownInstructionException(value);
        }

        public override int CycleCount
        {
            get { return 1; }
        }

        public override void Execute(Core core)
        {
            // value is unsigned, so the shift brings in a zero at the top rather than copying the
            // sign bit.
            uint value = core.ReadRegister(SourceRegisterA);
            uint result = value >> 0x01;
            core.WriteRegister(DestinationRegister, result, Address);

            // The carry comes from testing bits 28 to 30 of the source against mask 0x70000000.
            if ((value & 0x70000000) != 0)          //01110000000000000000000000000000
                core.ArithmeticCarry = true;
            else
                core.ArithmeticCarry = false;
        }

        public override string ToString()
        {
            return string.Format("sra r{0}, r{1}", DestinationRegister, SourceRegisterA);
        }
    }
}
