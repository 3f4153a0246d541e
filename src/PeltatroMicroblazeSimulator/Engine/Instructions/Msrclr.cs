using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
	public class Msrclr : Instruction
	{
		public override int CycleCount
		{
			get
			{
				return 1;
			}
		}

		public Msrclr(uint address, uint value) : base(address, value)
		{

		}

		/// <summary>
		/// rD receives the old msr, then the bits of the 15-bit immediate are cleared in msr.
		/// </summary>
		public override void Execute(Core core)
		{
			uint msr = core.Msr;
			core.WriteRegister(DestinationRegister, msr, Address);
			core.Msr = msr & ~(Value & 0x7FFF);
		}

		public override string ToString()
		{
			// Uses the same operand fields as the other instructions: the destination register and
			// the immediate.
			return string.Format("msrclr r{0}, {1}", DestinationRegister, ImmediateValue);
		}
	}
}
