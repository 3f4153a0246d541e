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
            // The shift is done on the signed value, so the sign bit is copied in at the top.
            uint value = core.ReadRegister(SourceRegisterA);
            uint result = (uint)((int)value >> 0x01);
            core.WriteRegister(DestinationRegister, result, Address);

            // The bit shifted out becomes the carry.
            if ((value & 0x01) != 0)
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
