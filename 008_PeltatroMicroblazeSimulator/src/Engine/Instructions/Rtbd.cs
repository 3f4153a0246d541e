using System;

namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Rtbd : Instruction
    {
        public Rtbd(uint address, uint value)
            : base(address, value)
        { }

        public override int CycleCount
        {
            get { return 2; }
        }

        public override void Execute(Core core)
        {
            // Calling Execute always throws, so a program that reaches rtbd stops here.
            throw new Exception("The method or operation is not implemented.");
        }

        public override string ToString()
        {
            return string.Format("rtbd r{0}, {1}", SourceRegisterA, ImmediateValue);
        }
    }
}
