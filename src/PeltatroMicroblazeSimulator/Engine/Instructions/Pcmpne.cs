using System;


namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Pcmpne: Instruction
  {
    /// <summary>
    /// Create a new instance of Pcmpne instruction.
    /// </summary>
    /// <param name="address">address of the instruction</param>
    /// <param name="value">value of the instruction</param>
    public Pcmpne(uint address, uint value)
      : base(address, value)
    {      
    }

    /// <summary>
    /// Every pcmpne reports one cycle regardless of operands.
    /// </summary>
    public override int CycleCount
    {
      get
			{
				//pattern compare is one cycle instruction
        return 1;
      }
    }

    /// <summary>
    /// rD is 1 when rA and rB differ and 0 when they are equal.
    /// </summary>
    /// <param name="core">microblaze core</param>
    public override void Execute(Core core)
    {
      uint srcA = core.ReadRegister(SourceRegisterA);
      uint srcB = core.ReadRegister(SourceRegisterB);
      core.WriteRegister(DestinationRegister, (uint)(srcA != srcB ? 1 : 0), Address);
    }

    /// <summary>
    /// return the string format mnemonic for this instruction.
    /// </summary>
    /// <returns>instruction mnemonic(ano operand) as string</returns>
    public override string ToString()
    {
      // Prints the destination and both source register numbers in that order.
      return string.Format("pcmpne r{0}, r{1}, r{2}",
          DestinationRegister,
          SourceRegisterA,
          SourceRegisterB);
    }
  }
}
