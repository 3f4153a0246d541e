namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*
	Add add signed integer- Add signed integers
	add two signed integers storing the result in the first.
	 */
	public class Add : Instruction
	{
		//maps the sub op-code field to instruction type. We sometimes
		//implement multiple instruction behind the same class. We use
		//the sub opcode field to decode the instruction variant.
		public enum AddInstructionKind  { None, addkc, addc, addk, add }

		/// <summary>
		/// The kind is fixed at construction and selects whether carry is read in and written out.
		/// </summary>
		private AddInstructionKind kind;

		/*
		 * primary opcode is 000xx0
		 * xx -> sub opcodes
		 * add		00
		 * addc		01
		 * addk		10
		 * addkc	11
		 */
		public override int CycleCount
		{
			get 
			{
				//all are one cycle additions are 1 cycle
				return 1;
			}
		}

		/// <summary>
		/// Create a new instance of Add class taking instruction address and the value.
		/// The instruction is decoded in the constructor. 
		/// invalid instructions are thrown to be taken care by the caller.
		/// </summary>
		/// <param name="address"> instruction address</param>
		/// <param name="value">instruction value</param>
		public Add(uint address, uint value)
			: base(address, value)
		{
			//examine the bits that are last 2 bits of the opcode byte.
			//and decode the instruction.
			kind  = ((Opcode & 0x6) == 0x6) ? AddInstructionKind.addkc:
									((Opcode & 0x6) == 0x2) ? AddInstructionKind.addc:
									((Opcode & 0x6) == 0x4) ? AddInstructionKind.addk:
									((Opcode & 0x6) == 0x0) ? AddInstructionKind.add:
									AddInstructionKind.None;
			//throw exception upon unknown or unsupported instruction.
			if (kind == AddInstructionKind.None)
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
			bool useCarryIn = kind == AddInstructionKind.addc  ||
										 kind == AddInstructionKind.addkc;


			// addk and addkc leave the carry flag untouched.
			bool keepCarry = kind == AddInstructionKind.addk ||
										 kind == AddInstructionKind.addkc;

			//read Ra
			uint ra = core.ReadRegister(SourceRegisterA);
			//read Rb
			uint rb = core.ReadRegister(SourceRegisterB);

			//need to hold the result in 64 bit integer before dumping into
			//RD letting the higher order 32 bits to trash which is
			//what the documentation specifies for Add instructions.
			ulong result =0 ;
			// The carry is read only for the carry-in kinds.
			uint carry;
			
			//add without incoming carry
			if (!useCarryIn)	
			{
				result = (ulong)ra + rb;
			}
			else
			{
				carry = (uint)(core.ArithmeticCarry ? 1: 0);
				// The sum can reach 0x1_FFFFFFFF, for example 0xFFFFFFFF + 0xFFFFFFFF + 1, which
				// still fits in the ulong.
				result = (ulong)ra + rb + carry;
			}
			//capture the lower result.
			core.WriteRegister(DestinationRegister,(uint)result,Address);
			
			//now set the carry out flag if enabled.
			if (!keepCarry)
			{				
				//check the upper 32 bit for 	non null data.
				if(result > uint.MaxValue)
				core.ArithmeticCarry = true;
				else
					core.ArithmeticCarry = false;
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
