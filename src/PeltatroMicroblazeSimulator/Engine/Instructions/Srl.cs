namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Srl : Instruction
    {
        public Srl(uint address, uint value)
            : base(address, value)
        {
            // Only the srl encoding of the shared 0x24 opcode is accepted.
            if (ImmediateValue != 0x41)
                throw new UnknownInstructionException(value);
        }

        public override int CycleCount
        {
            get { return 1; }
        }

        public override void Execute(Core core)
        {
            // value is unsigned, so the shift brings in a zero at the top.
            uint value = core.ReadRegister(SourceRegisterA);
            uint result = value >> 0x01;
            core.WriteRegister(DestinationRegister, result, Address);

            // The bit shifted out becomes the carry.
            core.ArithmeticCarry = (value & 0x01) != 0;
        }

        public override string ToString()
        {
            return string.Format("srl r{0}, r{1}", DestinationRegister, SourceRegisterA);
        }
    }
}
