using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  /// <summary>
  /// This class gets instantiated upon the unknown instruction is detected
  /// This causes the interpreter to take appropriate actions. In a physical
  /// system this gets into the area of erraneous instruction execution that
  /// potentially causes damage to the hardware. But an apparent defect in the 
  /// iseq layout with junk opcode bits would cause a valid instruction to 
  /// decode erraneously here.
  /// </summary>
  public class ErrorInstruction : Instruction
  {
    /// <summary>
    /// Unknown instructions do not have an instruction cycles. Do not
    /// call this function. Instead this function throws the NotSupported
    /// exception
    /// </summary>
    public override int CycleCount
    {
      get 
		{
			// Any caller summing cycles must not reach this instance; reading the count always
			// throws.
			throw new NotSupportedException();      
      }
    }

    /// <summary>
    /// Instantiate the error instruction class
    /// </summary>
    /// <param name="address">Instruction address</param>
    /// <param name="value">Instruction value</param>
    public ErrorInstruction(uint address, uint value) : base(address,value)
    {
    }

    /// <summary>
    /// Unknown instructions cannot be executed
    /// </summary>
    /// <param name="core">Microblaze core handle</param>
    public override void Execute(Core core)
    {
      // Executing an undecodable word always throws.
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Mnemonic of an unknown instruction.
    /// </summary>
    public override string ToString()
    {
      // The raw bits are shown so the failing word can be identified.
      return "ERROR: " + GetAsBinaryString();
    }
  }
}
