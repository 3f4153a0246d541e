/*
 * MicroBlaze lbu instruction: Execute adds registers rA and rB to form the address, reads one byte
 * there and writes it to rD, at a cost of one cycle.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    /// <summary>
    /// Load byte unsigned from rA plus rB.
    /// </summary>
    public class Lbu : Instruction
    {
        public override int CycleCount
        {
            get
            {
                return 1;
            }
        }

        public Lbu(uint address, uint value)
            : base(address, value)
        {
        }

        public override void Execute(Core core)
        {
            uint address = core.ReadRegister(SourceRegisterA) + core.ReadRegister(SourceRegisterB);

            // The byte is zero-extended into rD.
            uint value = core.MemorySpace.ReadByte(address);

            // The instruction's own Address is passed along with the register write.
            core.WriteRegister(DestinationRegister, value, Address);
        }

        public override string ToString()
        {
            // Prints the operands in rD, rA, rB order, for example "lbu r3, r4, r5".
            return string.Format("lbu r{0}, r{1}, r{2}", DestinationRegister, SourceRegisterA, SourceRegisterB);
        }
    }
}
