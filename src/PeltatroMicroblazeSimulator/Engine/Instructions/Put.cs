using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	/*
	 * 
	 put rA, FSLx	put-> blocking put to the LMB FIFO
	  - Type-B
	  - Sub-opcode: 000000 [put-simple]  - PUT data from register rA  onto output FIFO
						 p Semantics:
								put with sync 
									if FSLX_Full=0 then
										FSLx_Sync:=1 
										FSLx_M_Data:=rA
										FSLx_M_Control :=0
										FSLx_M_Write:=1
								put without sync
									FSLx_Sync:=0
								if FSLx_Full=0 then
									if (T=1) then
										FSLx_M_Control := 1
									else
										FSLx_M_Control:=0
									FSLX_M_DATA := rA
	
	nput rA, FSLx
					 

	nput-nonblocking put				The non-blocking put copies the 32-bit contents of register rA into Microblaze output FIFO. If there is no more space in the output FIFO control camp, the output value in register rA is left unchanged and the MSR register carry bit. 
							 - Sub-opcode: 000010

		cput rA, FSLx
		cput -  blocking put control to the LMB FIFO
							- Sub-opcode: 000001
	 */
	public class Put : Instruction
	{
		/// <summary>
		/// Four variants are distinguished by two type bits.
		/// </summary>
		private enum PutInstructionKind { None, put, nput, cput, ncput }

		private PutInstructionKind kind;

		/// <summary>
		/// microblaze docs says the blocking instruction takes 4 cylces.
		/// as the sorce code is not available it becomes a guess
		/// whether it takes 4 cylces for both accels. We Confirmed that 
		/// Blocking put takes 4 cylces. 
		/// </summary>
		public override int CycleCount
		{
			// Every variant, blocking or not, reports 2 cycles.
			get 
			{
				//non blocking
				return 2;
			}
		}
		
		/// <summary>
		/// The FSL channel number (lower 3 bits of the instruction).
		/// </summary>
		public uint FslChannel
		{
			// Only the low 3 bits are used, so channels are 0 to 7.
			get
			{
				//lower 3 bits are the FSL channel
				return this.Value & 0x07;
			}
		}

		public Put(uint address, uint value)
			: base(address, value)
		{
			//get the type  first.
			//17:16:15:14:
			uint type = value & 0xF000;
			
			// Bit 15 (0x8000) is set in every put; it is what tells put from get.
			kind = type == 0x8000 ?		PutInstructionKind.put:
						 type == 0xC000 ?		PutInstructionKind.nput:
						 type == 0xA000 ?		PutInstructionKind.cput:
						 type == 0xE000 ?		PutInstructionKind.ncput:
						 PutInstructionKind.None;
    
			// A rejected type throws during decode, before Execute can run.
			if (kind == PutInstructionKind.None)
        throw new UnknownInstructionException(value);
		}

		/// <summary>
		/// Not yet implemented. Wait until we get better understanding of Gezel
		/// processors. MState is the output Fifo or normal processor. ECI setting switches
		/// it to control or input FIFO. Neeed to revisit in system design.
		/// </summary>
		/// <param name="core">microblaze core handle</param>
		public override void Execute(Core core)
		{
			// Decoding succeeds but running any put variant always throws.
			throw new Exception("The method or operation is not implemented.");
		}

		public override string ToString()
		{
			// Prints the kind name, the source register and the channel number.
			return string.Format("{0} r{1}, {2}",kind,SourceRegisterA,FslChannel);
		}
	}
}
