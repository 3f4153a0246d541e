namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*
	 * rsub ML_SYM(rd, ra, rb)
		rsub- reverse subtract signed integers
		subtract  the first register from the second
		and store the result in third (usually the same as second)
	 */
  public class Rsub: Instruction
  {
		public enum RsubInstructionKind { None, rsubkc, rsubc, rsubk, rsub }

		/// <summary>
		/// The kind is fixed at construction.
		/// </summary>
		private RsubInstructionKind kind;


		public override int CycleCount
		{
			get 
			{
				//all are one cycle subtractions are 1 cycle
				return 1;
			}
		}
		
    /// <summary>
    /// documentation says the instruction has two forms immediate and
    /// non immediate. In the immediate form first operand is 16 bit
    /// sign extended immediate value. in the non immediate form it
    /// is still sign extended but not explicitly mentioned. this causes
    /// a conflict during implementation.	    
    /// </summary>
    /// <param name="address">address of the instruction</param>
    /// <param name="value">instruction value in 32 bit integer</param>
		public Rsub(uint address, uint value)
			: base(address, value)
		{
			//examine the bits that are last 3 bits of the opcode byte.
			//and decode the instruction.
			kind  = ((Opcode & 0x7) == 0x7) ? RsubInstructionKind.rsubkc:
									((Opcode & 0x7) == 0x3) ? RsubInstructionKind.rsubc:
									((Opcode & 0x7) == 0x5) ? RsubInstructionKind.rsubk:
									((Opcode & 0x7) == 0x1) ? RsubInstructionKind.rsub:
									RsubInstructionKind.None;
			//throw exception upon unknown or unsupported instruction.
			if (kind == RsubInstructionKind.None)
        throw new UnknownInstructionException(value);
		}

		/// <summary>
		/// Execute the instruction and update the registers in the machine state.
		/// </summary>
		/// <param name="core">microblaze core handle</param>
		public override void Execute(Core core)
		{
			//read the register directly before writing to another one.
			//this is important if the same register is used in source and destination
			//field

			//use carry in
			bool useCarryIn = kind == RsubInstructionKind.rsubc  ||
										 kind == RsubInstructionKind.rsubkc;

			//no carry out
			bool keepCarry = kind == RsubInstructionKind.rsubk ||
										 kind == RsubInstructionKind.rsubkc;

			//read Ra
			uint ra = core.ReadRegister(SourceRegisterA);
			//read Rb
			uint rb = core.ReadRegister(SourceRegisterB);

			//get the carry if we are intereted in it.
			uint carry = (uint)(core.ArithmeticCarry ? 1: 0);

			//get bit complement of RA
			ulong notRa    = (ulong)~ra;

			//get the result into ulong so that the carry out can be detected.

			//Add without carry in case
			ulong result = (!useCarryIn) ? (rb + (notRa + 1)) : 
														 (rb + (notRa + carry));

			//calculate the carry out   (overflow occured)
			core.WriteRegister(DestinationRegister,(uint)result, Address);

			//set the carry flag
			if (!keepCarry)
			{		
				// The unsigned sum passes uint.MaxValue exactly when there is a carry out.
				core.ArithmeticCarry = (result > uint.MaxValue);
			}
		}

		/// <summary>
		/// return the mnemonic string for this instruction.
		/// </summary>
		/// <returns>instruction mnemonic</returns>
		public override string ToString()
		{
			// The enum member names double as mnemonics in the output.
			return string.Format("{0} r{1}, r{2}, r{3}",kind,DestinationRegister,
																				SourceRegisterA,SourceRegisterB);
		}
	}
}
