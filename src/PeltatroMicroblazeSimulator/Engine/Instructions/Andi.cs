/*
 * Implements andi: Execute ANDs source register A with the value GetImmediateValue returns for
 * this core. It writes the result to the destination register, tagged with this instruction's
 * address.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	public class Andi : Instruction
	{
		public Andi(uint address, uint value)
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
			uint a = core.ReadRegister(SourceRegisterA);
			uint b = GetImmediateValue(core);
			uint result = a & b;
			core.WriteRegister(DestinationRegister, result, this.Address);
		}

		public override string ToString()
		{
			return string.Format("andi r{0}, r{1}, {2}", DestinationRegister, SourceRegisterA, ImmediateValue);
		}
	}
}
