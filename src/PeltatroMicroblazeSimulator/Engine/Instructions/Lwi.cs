namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Lwi : Instruction
  {
    /// <summary>
    /// Create a new instance of Lwi instruction.
    /// The constructor does the entire decode as well.
    /// </summary>
    /// <param name="address">address of the instruction</param>
    /// <param name="value">value of the instruction</param>
    public Lwi(uint address, uint value)
      : base(address, value)
    {      
    }

    public override int CycleCount
    {
      get
			{
				//load word is one cycle instruction
        return 1;
      }
    }

    /// <summary>
    /// Execute this instruction and update the machine state.
    /// </summary>
    /// <param name="core">microblaze core</param>
    public override void Execute(Core core)
    {
			//address MP-SYM(RA + IMM)
			
			//read imm
			uint imm = GetImmediateValue(core);
			//read RA value
			uint RA = core.ReadRegister(SourceRegisterA);

			//address = RA +IMM
			uint address = RA + imm;
			// Clearing the low two bits forces word alignment, so for example 0x1003 reads the
			// word at 0x1000.
			uint alignedAddress = address & 0xFFFFFFFC;

			//read a word from the memory pointed by the address
			uint data = core.MemorySpace.ReadWord(alignedAddress);

			//write the result in RD
			core.WriteRegister(DestinationRegister, data, Address);
    }

    /// <summary>
    /// return the string format mnemonic for this instruction.
    /// </summary>
    /// <returns>instruction mnemonic(ano operand) as string</returns>
    public override string ToString()
    {
      // Prints the raw immediate field, not the value used in Execute.
      return string.Format("lwi r{0}, r{1}, {2}", 
          DestinationRegister,
          SourceRegisterA,
          ImmediateValue);
    }
  }
}
