using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Rted : Instruction
  {
    public Rted(uint address, uint value)	: base(address, value)
    {      
    }

    public override int CycleCount
    {
      get
      {
        // rted reports a fixed two cycles.
        return 2;
      }
    }

    /// <summary>
    /// Executing this instruction is not supported; this method always throws.
    /// </summary>
    /// <param name="core"></param>
    public override void Execute(Core core)
    {
      // Decoding succeeds but running the instruction always throws.
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// return the mnemonic for this instruction as string.
    /// </summary>
    /// <returns>string mnemonic of the instruction</returns>
    public override string ToString()
    {
      // Prints RA followed by the raw immediate field.
      return string.Format("rted r{0}, {1}", SourceRegisterA, ImmediateValue);
    }
  }
}
