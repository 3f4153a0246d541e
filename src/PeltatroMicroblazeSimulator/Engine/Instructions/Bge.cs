using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions 
	{
		/*
		 * ble rA,rB bgt rA rB
		bge rA,rB (branch if greater than or equal)
			ble (branch if less than or equal)  -  
			bgt (branch if greater than)  -    
			bge (branch if greater than or equal)  -    
			bgtd (branch if greater than with delay)
			bged (branch if greater than or equal with delay)
			bleid (branch if less than or equal with delay)
			blti (branch if less than immediate)
			blei (branch if less than or equal immediate)
			bltid (branch if less than immediate with delay)
			bleid (branch if less than or equal immediate with delay)
			bgti (branch if greater than immediate)
			bgei (branch if greater than or equal immediate)
			bgtid (branch if greater than immediate with delay)
			bgeid (branch if greater than or equal immediate with delay)
			brld (branch relative and link with delay)  -	
			brad (branch absolute with delay)  -    
			bralid (absolute branch and link with delay)  -	
			bleid (absolute branch with delay)  -


		bge rA, RB
		- Branch if RA greater than or equal to zero
		Implementation:
		if (RA >= 0)
		PC = PC + RB;
		- Type-A
		- opcode - 100111
		bged (delayed version)
		Semantics:
				if (RA>=0)
					PC <-RB+ PC

		Notes:
		 * Same as  ble except conditional predicate.
		 */

		public class Bge : ConditionalBranchInstruction
    {
      //enum to ease writing of decoding code
      private enum BgeInstructionKind { None, bge, bged };

      private BgeInstructionKind kind;


      /// <summary>
      /// A taken branch counts 1 cycle; a branch not taken counts 2 for bged and 3 for bge. The
      /// value is only valid after Execute has set BranchStatus.
      /// </summary>
      public override int CycleCount
      {
        get
        {
          //overkill- use if then
          if (BranchStatus == BranchInstructionCycleCountStatus.BranchTaken)
            return 1;
          else
            return ((kind == BgeInstructionKind.bged) ? 2 : 3);
        }
      }

      /*
      bge (branch if greater than or equal)    -
      bged (branch if greater than or equal with delay)
      blei (branch if less than or equal immediate)
      bgei (branch if greater than or equal immediate)
      bgeid (branch if greater than or equal immediate with delay)
      bleid (branch if less than or equal immediate with delay)  

      
      */
      /// <summary>
      /// Create a new instance of Bge class taking instruction address and the value.
      /// The instruction is decoded in the contructor itself which is very convenient.
      /// </summary>
      /// <param name="address"> instruction address</param>
      /// <param name="value">instruction value</param>
      public Bge(uint address, uint value)
        : base(address, value)
      {
        //examine the bits that are top 5 bits of the destination register field
        //and decode the instruction.

        kind = (DestinationRegister == 0x15) ? BgeInstructionKind.bged : //10101
                    (DestinationRegister == 0x5) ? BgeInstructionKind.bge : //00101
                    BgeInstructionKind.None;

        // Construction fails on an unrecognized variant, so Execute never sees the None kind.
        if (kind == BgeInstructionKind.None)
          throw new UnknownInstructionException(value);
      }

      /// <summary>
      /// Execute the instruction and update the registers in the machine state.
      /// </summary>
      /// <param name="core">microblaze core handle</param>
      public override void Execute(Core core)
      {
				//get RB
				uint rb = core.ReadRegister(SourceRegisterB);
				//get RA
				int RA = (int)core.ReadRegister(SourceRegisterA);

				// The branch is taken when isLT_0 is false, meaning RA is greater than or equal to 0.
				bool isLT_0 = RA < 0;
				if (!isLT_0)
				{
					//branch taken. so change the program counter
					core.Pc +=rb;
					// CycleCount reads this after execution.
					BranchStatus = BranchInstructionCycleCountStatus.BranchTaken;

					//check if its delayed version
					if (kind == BgeInstructionKind.bged)
						core.DelayedBranchActive = true;
				}
				else	//branch not taken 
				{
					// The not-taken path skips just this 4-byte word.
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
        // The enum member names double as mnemonics in the output.
        return string.Format("{0} r{1}, r{2}",kind, SourceRegisterA,SourceRegisterB);
      }
    }
	}
