using System.Diagnostics;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  /// <summary>
  /// This class implements that Nop instruction supported by Microblaze.
  /// </summary>
  public class Nop : Instruction
  {
    /// <summary>
    /// The Nop instruction takes 1 cycle
    /// </summary>
    public override int CycleCount
    {
      // Nop reports one cycle.
      get { return 1; }
    }

    /// <summary>
    /// Instantiate the decode class for NOP. Validate whether the instruction is
    /// indeed a NOP.
    /// </summary>
    /// <param name="address">Address of the instruction</param>
    /// <param name="value">Value of the instruction</param>
    public Nop(uint address, uint value) : base(address, value)
    {
      // The assert runs only in debug builds; release builds accept any value here.
      Debug.Assert(value == 0);
    }

    /// <summary>
    /// Execute the instruction. Since it is a guranteed NOP, this function
    /// throws a decode exception.
    /// </summary>
    /// <param name="core">Microblaze core handle</param>
    public override void Execute(Core core)
    {
			// 2 Cases when Nops are encountered.
			// Microblaze reset

			// EXIT function in main
      throw new DecodeException(Address, Value, ToString());      
    }

    /// <summary>
    /// Instruction mnemonic.
    /// </summary>
    /// <returns>nop</returns>
    public override string ToString()
    {
      // Always prints "nop".
      return "nop";
    }
  }
}
