/*
 * Contract for one address range, LowAddress to HighAddress, that is set up with the simulator,
 * released by CleanUp, and accessed by word, half-word or byte.
 */
namespace Peltatro.Microblaze.Simulator.Engine
{
	public interface IMemorySegment
	{
		uint LowAddress
		{
			get;
			set;
		}

		uint HighAddress
		{
			get;
			set;
		}

		void Initialize(Simulator simulator);

		void CleanUp();

		void WriteWord(uint address, uint value);

		uint ReadWord(uint address);

		void WriteHalfWord(uint address, ushort value);

		ushort ReadHalfWord(uint address);

		void WriteByte(uint address, byte value);

		byte ReadByte(uint address);
	}
}
