using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Wic : Instruction
  {
    public Wic(uint address, uint value)
      : base(address, value)
    {
      //ImmediateValue == 0x68
     if (this.ImmediateValue != 0x68)
        throw new UnknownInstructionException(value);
    }

    public override int CycleCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// No instruction cache is modelled, so invalidating a cache line does nothing.
    /// </summary>
    /// <param name="core"></param>
    public override void Execute(Core core)
    {
    }

    /// <summary>
    /// return the mnemonic for this instruction as string.
    /// </summary>
    /// <returns>string mnemonic of the instruction</returns>
    public override string ToString()
    {
      // Only the two source registers are printed; wic has no destination operand.
      return string.Format("wic r{0}, r{1}",SourceRegisterA, SourceRegisterB);
    }
  }
}
