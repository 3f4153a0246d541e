namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Lw : Instruction
  {
    /// <summary>
    /// Create a new instance of Lw instruction.
    /// The constructor does the entire decode as well.
    /// </summary>
    /// <param name="address">address of the instruction</param>
    /// <param name="value">value of the instruction</param>
    public Lw(uint address, uint value)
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
			//read RA
			uint RA = core.ReadRegister(SourceRegisterA);

			//read RB register
			uint RB = core.ReadRegister(SourceRegisterB);

			//address = RA+RB
			uint address = RA + RB;

			//read a word from the memory pointed by the address
			uint data = core.MemorySpace.ReadWord(address);

			//write the result in RD
			core.WriteRegister(DestinationRegister, data, Address);
    }

    /// <summary>
    /// return the string format mnemonic for this instruction.
    /// </summary>
    /// <returns>instruction mnemonic(ano operand) as string</returns>
    public override string ToString()
    {
      return string.Format("lw r{0}, r{1}, r{2}", 
          DestinationRegister,
          SourceRegisterA,
          SourceRegisterB);
    }
  }
}
