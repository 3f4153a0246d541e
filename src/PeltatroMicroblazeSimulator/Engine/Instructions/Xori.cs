namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Xori : Instruction
  {
    public Xori(uint address, uint value)  : base(address, value)
    {      
    }

    public override int CycleCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// Execute this instruction and update the machine state.
    /// No branch occurs
    /// algorithm:
    /// rd <- ra[0:31] ^ imm
    /// </summary>
    /// <param name="core">microblaze core</param>
    public override void Execute(Core core)
    {
			//the rest of instruction has a consistent pattern.
			//RA: UInt from the register
			//imm: presevre sign.Hexadecimal or signed decimal can be specified. eg: 0xFFFF
			//The result RD: Unsigned integer.
			//RD <-RA XOR imm
			//result is RD.

			//get Ra
			uint ra = core.ReadRegister(this.SourceRegisterA);

			//get immediate
			uint imm = GetImmediateValue(core);

			// The immediate comes from GetImmediateValue with the core passed in, so it is the
			// full 32-bit operand, not the raw 16-bit field.
			uint result = ra ^ imm;

			// The instruction's own address is passed along with the write.
			core.WriteRegister(this.DestinationRegister, result,Address);
    }

    /// <summary>
    /// return the mnemonic for this instruction as string.
    /// </summary>
    /// <returns>string mnemonic of the instruction</returns>
    public override string ToString()
    {
      // ImmediateValue prints the raw field, which can differ from the value GetImmediateValue
      // used in Execute.
      return string.Format("xori r{0}, r{1}, {2}", 
                            DestinationRegister, SourceRegisterA, ImmediateValue);
    }
  }
}
