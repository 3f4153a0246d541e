using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*
	 * bgei rA, ML_SYM(imm)
		- Branch if RA greater than or equal to immediate
		Implementation:
		if (RA >= 0)
		PC = PC + imm;
		- Type-B
		- opcode - 101111

	 Semantics:
			if (RA >=0)
				PC <- PC+ imm

		Other possib forms
			bgeid, bgeli,bgelid

		Notes:
		 * Similar to  beqi.
	 */
	public class Bgei : ConditionalBranchInstruction
  {
    //enum to ease writing of decoding code
    private enum BgeiInstructionKind { None, bgei, bgeid }

    private BgeiInstructionKind kind;


    /// <summary>
    /// A taken branch counts 1 cycle; a branch not taken counts 2 for bgeid and 3 for bgei. The
    /// value depends on BranchStatus, so it is only meaningful after Execute has run.
    /// </summary>
    public override int CycleCount
    {
      get 
			{
				//overkill- use if then
				if (BranchStatus == BranchInstructionCycleCountStatus.BranchTaken)
					return 1;
				else
					return ((kind == BgeiInstructionKind.bgeid) ? 2 : 3);
      }
    }

    /*
    bgei (branch if greater than or equal to immediate)  -    v
    bgeid (branch if greater than or equal to immediate with delay)
    bgeli (absolute version of bgei branch)
    bgelid (absolute branch with delay)  
    */
    /// <summary>
    /// Create a new instance of Bgei class taking instruction address and the value.
    /// The instruction is decoded in the contructor itself which is very convenient.
    /// </summary>
    /// <param name="address"> instruction address</param>
    /// <param name="value">instruction value</param>
    public Bgei(uint address, uint value): base(address, value)
    {
      //examine the bits that are top 5 bits of the destination register field
      //and decode the instruction.

      kind =  (DestinationRegister == 0x5) ? BgeiInstructionKind.bgei : //00101
              (DestinationRegister == 0x15) ? BgeiInstructionKind.bgeid: //10101
              BgeiInstructionKind.None;

      // Only destination field values 0x5 and 0x15 are accepted; any other value in that field
      // makes the word an unknown instruction.
      if (kind == BgeiInstructionKind.None)
        throw new UnknownInstructionException(value);      
    }

    /// <summary>
    /// Execute the instruction and update the registers in the machine state.
    /// </summary>
    /// <param name="core">microblaze core handle</param>
    public override void Execute(Core core)
    {
			//get RA
			int RA = (int)core.ReadRegister(SourceRegisterA);
			
			// RA is read as a signed value, so 0x80000000 and above count as negative and the
			// branch is not taken.
			bool isLT_0 = RA < 0;
			// RA equal to zero takes the branch, which is the "greater than or equal" case.
			if (!isLT_0)
			{
				//branch taken. so change the program counter
				core.Pc += GetImmediateValue(core);
				// BranchStatus must be set here because CycleCount reads it after execution.
				BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

				//check if its delayed version
				if (kind == BgeiInstructionKind.bgeid)
					core.DelayedBranchActive = true;
			}
			else	//branch not taken 
			{
				// Falling through advances past this single 4-byte instruction word.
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
      // The enum name is printed directly, so the enum member names must stay spelled as the
      // mnemonics.
      return string.Format("{0} r{1}, {2}",kind,SourceRegisterA,ImmediateValue);
    }
  }
}
