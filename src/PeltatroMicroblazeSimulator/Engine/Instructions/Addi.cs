namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*
	Addi add signed integer- add signed integers - immediates
	add two signed integers storing the result in the first.
	 */
	public class Addi : Instruction
	{
		//maps the sub op-code field to instruction type. We sometimes
		//implement multiple instruction behind the same class. We use
		//the sub opcode field to decode the instruction variant.
		public enum AddiInstructionKind { None, addikc, addic, addik, addi }

		/// <summary>
		/// The kind is fixed at construction and selects whether carry is read in and written out.
		/// </summary>
		private AddiInstructionKind kind;

		/*
		 * variants by the opcode bits selected with 0xE
		 * addi		0x8       carry-out
		 * addic	0xA       carry-in and carry-out
		 * addik	0xC       no carry-out
		 * addikc	0xE       carry-in, no carry-out
		 */
		public override int CycleCount
		{
			get 
			{
				//all are one cycle addition are 1 cycle
				return 1;
			}
		}

		/// <summary>
		/// Create a new instance of Addi class taking instruction address and the value.
		/// The instruction is decoded in the constructor. 
		/// invalid instructions are thrown to be taken care by the caller.
		/// </summary>
		/// <param name="address"> instruction address</param>
		/// <param name="value">instruction value</param>
		public Addi(uint address, uint value)
			: base(address, value)
		{
			//examine the bits that are last 2 bits of the opcode byte.
			//and decode the instruction.
			kind  = ((Opcode & 0xE) == 0xE) ? AddiInstructionKind.addikc:
									((Opcode & 0xE) == 0xA) ? AddiInstructionKind.addic:
									((Opcode & 0xE) == 0xC) ? AddiInstructionKind.addik:
									((Opcode & 0xE) == 0x8) ? AddiInstructionKind.addi:
									AddiInstructionKind.None;
			//throw exception upon unknown or unsupported instruction.
			if (kind == AddiInstructionKind.None)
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
			bool useCarryIn = kind == AddiInstructionKind.addic  ||
										 kind == AddiInstructionKind.addikc;

			//no carry out
			bool keepCarry = kind == AddiInstructionKind.addik ||
										 kind == AddiInstructionKind.addikc;


			//read Ra
			uint ra = core.ReadRegister(SourceRegisterA);

			//get the carry if we are intereted in it.
			uint carry = (uint)(core.ArithmeticCarry ? 1: 0);

			//need to hold the result in 64 bit integer before dumping into
			//RD letting the higher order 32 bits to trash which is
			//what the documentation specifies for Add instructions.
			ulong result =0 ;
			
			//add without incoming carry
			if (!useCarryIn)	result = (ulong)ra + GetImmediateValue(core);
			else 					result = (ulong)ra + GetImmediateValue(core) + carry;

			//capture the lower result.
			core.WriteRegister(DestinationRegister,(uint)result,Address);
			
			//now set the carry out flag if enabled.
			if (!keepCarry)
			{		
				//check the upper 32 bit for 	non null data.
				core.ArithmeticCarry = ((result >> 32) !=0)? true : false;
			}
		}

		/// <summary>
		/// return the mnemonic string for this instruction.
		/// </summary>
		/// <returns>instruction mnemonic</returns>
		public override string ToString()
		{
			// The enum member names double as mnemonics in the output.
			return string.Format("{0} r{1}, r{2}, {3}",kind,DestinationRegister,
																				SourceRegisterA,ImmediateValue);
		}
	}
}
