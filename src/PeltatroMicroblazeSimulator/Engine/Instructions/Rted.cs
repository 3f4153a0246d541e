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
    /// Return from exception to rA plus the immediate, delayed: exceptions are enabled again,
    /// the exception in progress ends and esr is cleared.
    /// </summary>
    /// <param name="core"></param>
    public override void Execute(Core core)
    {
      core.Pc = core.ReadRegister(SourceRegisterA) + GetImmediateValue(core);
      core.ExceptionEnable = true;
      core.ExceptionInProgress = false;
      core.Esr = 0;
      core.DelayedBranchActive = true;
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
