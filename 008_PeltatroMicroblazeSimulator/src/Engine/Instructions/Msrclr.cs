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

		public override void Execute(Core core)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override string ToString()
		{
			// Uses the same operand fields as the other instructions: the destination register and
			// the immediate.
			return string.Format("msrclr r{0}, {1}", DestinationRegister, ImmediateValue);
		}
	}
}
