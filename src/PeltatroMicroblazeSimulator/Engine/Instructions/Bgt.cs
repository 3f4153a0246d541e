using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*blt rA, rB
	 blt (branch if less than) -    
	 bltd (branch if less than with delay)
	 bgt rA,rB(branch if greater than)  -    
	 bne rA,rB (branch if not equal)  -


	 bgt	rA, rB
	- Branch if RA greater than zero
	Implementation:
	if (RA > 0)
	PC = PC + RB;
	- Type-A
	- opcode - 100111
	bgtd (delayed version)

	Semantics:
			if (RA >0)
				PC <- RB+PC
	

	Notes:
	 * Similar to 'blt' except the conditional predicate.
	 */
	public class Bgt : ConditionalBranchInstruction
  {
    private enum BgtInstructionKind { None, bgt, bgtd }

    private BgtInstructionKind kind;

    public override int CycleCount
    {
      get 
			{
				// A taken branch counts 1 cycle; a branch not taken counts 2 for bgtd and 3 for
				// bgt. The count is valid only after Execute.
				if (BranchStatus == BranchInstructionCycleCountStatus.BranchTaken)
					return 1;
				else
					return ((kind == BgtInstructionKind.bgtd) ? 2 : 3);

      }
    }

    /// <summary>
    /// Create a new instance of Bgt class taking instruction address and the value.
    /// The instruction is decoded in the contructor itself which is very convenient.
    /// </summary>
    /// <param name="address"> instruction address</param>
    /// <param name="value">instruction value</param>
    public Bgt(uint address, uint value): base(address, value)
    {
			//bgt bge
      //examine the bits that are top 5 bits of the destination register field
      //and decode the instruction.

      kind =  (DestinationRegister == 0x14) ? BgtInstructionKind.bgtd :
														(DestinationRegister == 0x4) ? BgtInstructionKind.bgt:	
															//00100
              BgtInstructionKind.None;

      if (kind == BgtInstructionKind.None)
        throw new UnknownInstructionException(value);
    }

    /// <summary>
    /// Execute the instruction and update the registers in the machine state.
    /// </summary>
    /// <param name="core">microblaze core handle</param>
    public override void Execute(Core core)
    {
			//get the Ra register no
			int ra = (int)core.ReadRegister(SourceRegisterA);

			//check the greater than predicate
			bool isGT_0 = ra > 0;

			// The comparison is signed, so RA of 0 or any value with the top bit set does not
			// branch.
			if (isGT_0)
			{
				//branch taken
				core.Pc += core.ReadRegister(SourceRegisterB);
				BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

				//check if its delayed version
				if (kind == BgtInstructionKind.bgtd)
					core.DelayedBranchActive = true;
			}
			else	//branch not taken
			{
				// The not-taken path moves on to the next word.
				core.Pc += 4;
				BranchStatus = BranchInstructionCycleCountStatus.BranchNotTaken;
			}
    }

    /// <summary>
    /// return the mnemonic string for this instruction.
    /// </summary>
    /// <returns>instruction mnemonic</returns>
    public override string ToString()
    {
        return string.Format("{0} r{1}, r{2}",kind,SourceRegisterA,SourceRegisterB);
    }
  }
}
