using System;


namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	//msrset r5, 2
	/// <summary>
	/// msrset is a system instruction. It is used to set bits in the machine status reg 
	/// It is identified by the op-code 100101 and R type
	/// </summary>
  public class Msrset : Instruction
  {
    /// <summary>
    /// Every msrset reports one cycle regardless of operands.
    /// </summary>
    public override int CycleCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// creates a new instance of msrset class taking in the address and the value.
    /// </summary>
    /// <param name="address">address of the instruction</param>
    /// <param name="value">the instruction value</param>
    public Msrset(uint address, uint value): base(address, value)
    {     
    }

    /// <summary>
    /// rD receives the old msr, then the bits of the 15-bit immediate are set in msr.
    /// </summary>
    /// <param name="core">microblaze core object</param>
    public override void Execute(Core core)
    {
      uint msr = core.Msr;
      core.WriteRegister(DestinationRegister, msr, Address);
      core.Msr = msr | (Value & 0x7FFF);
    }

    /// <summary>
    /// This method returns the instruction in mnemonic string format
    /// </summary>
    /// <returns>the mnemonic string of the instruction</returns>
    public override string ToString()
    {
      // The destination register field is printed as the register and the immediate field as the
      // operand, matching the form "msrset r5, 2".
      return string.Format("msrset r{0}, {1}",DestinationRegister, ImmediateValue);
    }
  }
}
