/*
 * Implements sw: Execute adds registers A and B to form an address, aligns it to a word, and
 * stores the destination register's value there through the core's MemorySpace.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	public class Sw : Instruction
	{
		public Sw(uint address, uint value)
			: base(address, value)
		{
		}

		public override int CycleCount
		{
			get
			{
				return 1;
			}
		}

		public override void Execute(Core core)
		{
			uint address = core.ReadRegister(SourceRegisterA) + core.ReadRegister(SourceRegisterB);			
			// Clearing the two low bits rounds down to a multiple of four, e.g. 0x1003 becomes
			// 0x1000.
			address = address & 0xFFFFFFFC;
			uint value = core.ReadRegister(DestinationRegister);			
			core.MemorySpace.WriteWord(address, value);
		}

		public override string ToString()
		{
			return string.Format("sw r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
		}
	}
}
