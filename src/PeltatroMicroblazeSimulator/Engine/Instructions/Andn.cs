namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Andn : Instruction

 {
    public Andn(uint address, uint value) : base(address, value)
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
    /// rd <- ra [0: 31] and Not (rb[0:31]) 
    /// </summary>
    /// <param name="core">microblaze core</param>
  public override void Execute(Core core)
  {
      // Both sources are read before the write, so RD may equal RA or RB.
      uint ra = core.ReadRegister(this.SourceRegisterA);
      uint rb = core.ReadRegister(this.SourceRegisterB);
      // The result keeps RA's bits wherever RB has a 0, for example 0xFF & ~0x0F gives 0xF0.
      core.WriteRegister(this.DestinationRegister, ra & ~rb, 
      Address);
  }

    /// <summary>
    /// return the mnemonic for this instruction as string.
    /// </summary>
    /// <returns>string mnemonic of the instruction</returns>
  public override string ToString()
  {
      // Prints the destination register followed by the two source registers.
      return string.Format("andn r{0}, r{1}, r{2}",DestinationRegister, SourceRegisterA, SourceRegisterB);
  }
 }
}
