/*
 * Holds the state of one simulated processor: 32 general registers, the program counter, msr, ear,
 * esr and fsr. It also keeps flags that carry an immediate prefix or a pending delayed branch from
 * one instruction to the next. Instructions receive the Core in Execute and use ReadRegister,
 * WriteRegister or the named properties. The msr flag properties are views onto single bits of the
 * one msr field, so writing Msr or WriteSpecialPurposeRegister(1, ...) changes every flag at once.
 * The core also owns the memory space that store instructions reach through the MemorySpace
 * property.
 */
using System;

namespace Peltatro.Microblaze.Simulator.Engine
{
	public class Core
	{
		/// <summary>
		/// Indexed by register number 0 to 31; an index of 32 or more throws
		/// IndexOutOfRangeException. Slot 0 is never written by WriteRegister, so it keeps its
		/// initial zero.
		/// </summary>
		private uint[] registers = new uint[32];
		/// <summary>
		/// For each register, the address passed with its last WriteRegister call, which the shown
		/// instructions take from their own Address. It stays zero for registers never written.
		/// </summary>
		private uint[] registerDefinedAddress = new uint[32];

		/// <summary>
		/// Also returns an entry for register 0, since WriteRegister records the address even when
		/// it drops the value.
		/// </summary>
		public uint GetRegisterDefineAddress(uint register)
		{
			return registerDefinedAddress[register];
		}

		private uint pc;
		private uint oldProgramCounter;
		private uint msr;
		private uint ear;
		private uint esr;
		private uint fsr;
		/// <summary>
		/// Only the Pc setter and the PcChanged setter change this, so once set it stays true until
		/// reset through PcChanged.
		/// </summary>
		private bool pcChanged = false;

		/// <summary>
		/// Kept on the core rather than in an instruction, so a value set during one Execute call
		/// is still there for later ones. Core itself only stores these two fields and never acts
		/// on them.
		/// </summary>
		private bool immediateValueSet;
		private int immediateValue;

		/// <summary>
		/// Likewise only stored here; Core never jumps to this destination itself.
		/// </summary>
		private bool delayedBranchActive;
		private uint delayedBranchDestination;

		public bool PcChanged
		{
			get
			{
				return pcChanged;
			}
			set
			{
				pcChanged = value;
			}
		}

		public uint OldProgramCounter
		{
			get
			{
				return oldProgramCounter;
			}
			set
			{
				oldProgramCounter = value;
			}
		}

		public uint Ear
		{
			get
			{
				return ear;
			}

			set
			{
				ear = value;
			}
		}

		public uint Esr
		{
			get
			{
				return esr;
			}

			set
			{
				esr = value;
			}
		}

		public uint Fsr
		{
			get
			{
				return fsr;
			}

			set
			{
				fsr = value;
			}
		}

		/// <summary>
		/// R0 always reads as zero and ignores writes; WriteRegister never writes registers[0].
		/// </summary>
		public uint R0
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public uint R1
		{
			get
			{
				return registers[1];
			}
			set
			{
				registers[1] = value;
			}
		}

		public uint R2
		{
			get
			{
				return registers[2];
			}
			set
			{
				registers[2] = value;
			}
		}

		public uint R3
		{
			get
			{
				return registers[3];
			}
			set
			{
				registers[3] = value;
			}
		}

		public uint R4
		{
			get
			{
				return registers[4];
			}
			set
			{
				registers[4] = value;
			}
		}

		public uint R5
		{
			get
			{
				return registers[5];
			}
			set
			{
				registers[5] = value;
			}
		}

		public uint R6
		{
			get
			{
				return registers[6];
			}
			set
			{
				registers[6] = value;
			}
		}

		public uint R7
		{
			get
			{
				return registers[7];
			}
			set
			{
				registers[7] = value;
			}
		}

		public uint R8
		{
			get
			{
				return registers[8];
			}
			set
			{
				registers[8] = value;
			}
		}

		public uint R9
		{
			get
			{
				return registers[9];
			}
			set
			{
				registers[9] = value;
			}
		}

		public uint R10
		{
			get
			{
				return registers[10];
			}
			set
			{
				registers[10] = value;
			}
		}

		public uint R11
		{
			get
			{
				return registers[11];
			}
			set
			{
				registers[11] = value;
			}
		}

		public uint R12
		{
			get
			{
				return registers[12];
			}
			set
			{
				registers[12] = value;
			}
		}

		public uint R13
		{
			get
			{
				return registers[13];
			}
			set
			{
				registers[13] = value;
			}
		}

		public uint R14
		{
			get
			{
				return registers[14];
			}
			set
			{
				registers[14] = value;
			}
		}

		public uint R15
		{
			get
			{
				return registers[15];
			}
			set
			{
				registers[15] = value;
			}
		}

		public uint R16
		{
			get
			{
				return registers[16];
			}
			set
			{
				registers[16] = value;
			}
		}

		public uint R17
		{
			get
			{
				return registers[17];
			}
			set
			{
				registers[17] = value;
			}
		}

		public uint R18
		{
			get
			{
				return registers[18];
			}
			set
			{
				registers[18] = value;
			}
		}

		public uint R19
		{
			get
			{
				return registers[19];
			}
			set
			{
				registers[19] = value;
			}
		}

		public uint R20
		{
			get
			{
				return registers[20];
			}
			set
			{
				registers[20] = value;
			}
		}

		public uint R21
		{
			get
			{
				return registers[21];
			}
			set
			{
				registers[21] = value;
			}
		}

		public uint R22
		{
			get
			{
				return registers[22];
			}
			set
			{
				registers[22] = value;
			}
		}

		public uint R23
		{
			get
			{
				return registers[23];
			}
			set
			{
				registers[23] = value;
			}
		}

		public uint R24
		{
			get
			{
				return registers[24];
			}
			set
			{
				registers[24] = value;
			}
		}

		public uint R25
		{
			get
			{
				return registers[25];
			}
			set
			{
				registers[25] = value;
			}
		}

		public uint R26
		{
			get
			{
				return registers[26];
			}
			set
			{
				registers[26] = value;
			}
		}

		public uint R27
		{
			get
			{
				return registers[27];
			}
			set
			{
				registers[27] = value;
			}
		}

		public uint R28
		{
			get
			{
				return registers[28];
			}
			set
			{
				registers[28] = value;
			}
		}

		public uint R29
		{
			get
			{
				return registers[29];
			}
			set
			{
				registers[29] = value;
			}
		}

		public uint R30
		{
			get
			{
				return registers[30];
			}
			set
			{
				registers[30] = value;
			}
		}

		public uint R31
		{
			get
			{
				return registers[31];
			}
			set
			{
				registers[31] = value;
			}
		}

		public uint Pc
		{
			get
			{
				return pc;
			}
			set
			{
				pc = value;
				// Any assignment marks a change, even one that writes back the same address.
				pcChanged = true;
			}
		}

		public uint Msr
		{
			get
			{
				return msr;
			}
			set
			{
				msr = value;
			}
		}

		public bool ImmediateValueSet
		{
			get
			{
				return immediateValueSet;
			}
			set
			{
				immediateValueSet = value;
			}
		}

		public int ImmediateValue
		{
			get
			{
				return immediateValue;
			}
			set
			{
				immediateValue = value;
			}
		}

		/// <summary>
		/// Bits are numbered from the least significant bit, so bit 31 is mask 0x80000000 and bit 2
		/// is mask 0x4. This copy and ArithmeticCarry are separate bits, and nothing here keeps
		/// them in step.
		/// </summary>
		public bool ArithmeticCarryCopy
		{
			get
			{
				return GetBit(msr, 31);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 31) : this.ClearBit(msr, 31);				
			}
		}

		public bool ExceptionInProgress
		{
			get
			{
				return GetBit(msr, 9);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 9) : this.ClearBit(msr, 9);				
			}
		}


		public bool ExceptionEnable
		{
			get
			{
				return GetBit(msr, 8);
			}
			set
			{
				msr = value ? this.SetBit(msr, 8) : this.ClearBit(msr, 8);
			}
		}


		public bool DataCacheEnable
		{
			get
			{
				return GetBit(msr, 7);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 7) : this.ClearBit(msr, 7);				
			}
		}
		

		public bool DivisionByZero
		{
			get
			{
				return GetBit(msr, 6);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 6) : this.ClearBit(msr, 6);				
			}
		}

		public bool InstructionCacheEnable
		{
			get
			{
				return GetBit(msr, 5);
			}

			set
			{
				msr = value ? this.SetBit(msr, 5) : this.ClearBit(msr, 5);
			}
		}		

		public bool FslError
		{
			get
			{
				return GetBit(msr, 4);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 4) : this.ClearBit(msr, 4);				
			}
		}

		public bool BreakInProgress
		{
			get
			{
				return GetBit(msr, 3);				
			}

			set
			{
				msr = value ? this.SetBit(msr, 3) : this.ClearBit(msr, 3);				
			}
		}

		public bool ArithmeticCarry
		{
			get
			{
				return GetBit(msr, 2);				
			}
			set
			{
				if (value)
					msr = this.SetBit(msr, 2);
				else
					msr = this.ClearBit(msr, 2);
			}
		}

		public bool InterruptEnable
		{
			get
			{
				return GetBit(msr, 1);				
			}
			set
			{
				msr = value? this.SetBit(msr, 1) : this.ClearBit(msr, 1);
			}
		}

		public bool BuslocEnable
		{
			get
			{
				return GetBit(msr, 0);				
			}
			set
			{
				msr = value ? this.SetBit(msr, 0) : this.ClearBit(msr, 0);				
			}
		}

		private bool GetBit(uint value, int bit)
		{
			// Example: value 0x5 and bit 2 give 0x5 & 0x4 = 0x4, shifted right by 2 gives 1, so
			// the result is true.
			return ((value & (1 << bit)) >> bit) == 1;
		}

		private uint SetBit(uint value, int bit)
		{
			return value | (uint)(1 << bit);
		}

		private uint ClearBit(uint value, int bit)
		{
			// Example: value 0x7 and bit 1 give mask 0x2, inverted to 0xFFFFFFFD, and 0x7 & that
			// is 0x5.
			return value & ~(uint)(1 << bit);
		}


		/// <summary>
		/// Created with the core and exposed only through a getter, so every caller shares this one
		/// instance.
		/// </summary>
		private MemorySpace memorySpace = new MemorySpace();

		public MemorySpace MemorySpace
		{
			get
			{
				return memorySpace;
			}
		}

		public bool DelayedBranchActive
		{
			get
			{
				return delayedBranchActive;
			}
			set
			{
				delayedBranchActive = value;
			}
		}

		public uint DelayedBranchDestination
		{
			get
			{
				return delayedBranchDestination;
			}
			set
			{
				delayedBranchDestination = value;
			}
		}

		/// <summary>
		/// Records the value and also the address of the instruction that produced it. A write to
		/// register 0 is dropped, so it keeps reading zero.
		/// </summary>
		public void WriteRegister(uint register, uint value, uint address)
		{			
			if (register != 0) registers[register] = value;
			// Runs for register 0 as well, so the defining address changes even though the value
			// is discarded.
			registerDefinedAddress[register] = address;
		}

		public uint ReadRegister(uint register)
		{
			// There is no zero check. Register 0 reads its array slot, which stays zero because
			// WriteRegister skips it.
			return registers[register];
		}

		/// <summary>
		/// Codes are 0 for pc, 1 for msr, 3 for ear, 5 for esr and 7 for fsr. The pc is read-only
		/// here, and within Core only the Pc setter changes it, which also sets PcChanged. Any
		/// other code throws NotSupportedException before anything is changed.
		/// </summary>
		public void WriteSpecialPurposeRegister(uint register, uint value)
		{
			switch (register)
			{
				case 0x0000:
					throw new NotSupportedException("Cannot write program counter register");

				case 0x0001: // msr
					msr = value;
					break;

				case 0x0003: // ear
					ear = value;
					break;

				case 0x0005: // esr
					esr = value;
					break;

				case 0x0007: // fsr
					fsr = value;
					break;
				default:
					throw new NotSupportedException("unknown special purpose register");
			}
		}

		/// <summary>
		/// Uses the same codes as WriteSpecialPurposeRegister, but code 0 is allowed here and
		/// returns pc.
		/// </summary>
		public uint ReadSpecialPurposeRegister(uint register)
		{
			switch (register)
			{
				case 0x0000: // program counter
					return pc;

				case 0x0001: // msr
					return msr;

				case 0x0003: // ear
					return ear;

				case 0x0005: // esr
					return esr;

				case 0x0007: // fsr
					return fsr;
				default:
					throw new NotSupportedException("unknown special purpose register");
			}
		}

		public void DumpRegistersToConsole()
		{
			for (int index = 0; index < 32; index++)
			{
				// Prints the raw array, so the R0 line shows slot 0 and not the R0 property. The
				// index is padded to two characters and the value to eight uppercase hex digits,
				// e.g. "R 5 = 0x0000002A".
				Console.WriteLine("R{0,2} = 0x{1,8:X8}", index, registers[index]);
			}

			Console.WriteLine("pc  = 0x{0,8:X8}", pc);
			Console.WriteLine("msr = 0x{0,8:X8}", msr);
			Console.WriteLine("ear = 0x{0,8:X8}", ear);
			Console.WriteLine("ers = 0x{0,8:X8}", esr);
			Console.WriteLine("fst = 0x{0,8:X8}", fsr);
		}
	}
}
