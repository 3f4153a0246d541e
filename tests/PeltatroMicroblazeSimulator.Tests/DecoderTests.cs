using Peltatro.Microblaze.Simulator.Engine;
using Xunit;
using static Peltatro.Microblaze.Simulator.Tests.ElfBuilder;

namespace Peltatro.Microblaze.Simulator.Tests
{
    public class DecoderTests
    {
        public static TheoryData<uint, string> Words = new TheoryData<uint, string> {
            { A(0x27, 0x00, 3, 4), "beq r3, r4" },          // register branches are opcode 100111
            { A(0x27, 0x13, 3, 4), "bled r3, r4" },
            { A(0x26, 14, 0x0C, 5), "brk r14, r5" },        // the brk code is in the rA field
            { B(0x2D, 0x14, 14, 8), "rted r14, 8" },
            { A(0x23, 3, 4, 5), "andn r3, r4, r5" },        // bit 10 tells andn from pcmpne
            { A(0x23, 3, 4, 5, 0x400), "pcmpne r3, r4, r5" },
            { A(0x20, 3, 4, 5, 0x400), "pcmpbf r3, r4, r5" },
            { B(0x1B, 3, 0, 0x0002), "get r3, 2" },         // bit 15 tells get from put
            { B(0x1B, 0, 4, 0x8001), "put r4, 1" },
            { A(0x11, 3, 4, 5), "bsrl r3, r4, r5" },        // bits 9 and 10 give the barrel shift kind
            { A(0x11, 3, 4, 5, 0x400), "bsll r3, r4, r5" },
            { B(0x19, 3, 4, 0x005), "bsirl r3, r4, 5" },
            { B(0x25, 3, 0, 0x8005), "mfs r3, r5" },        // the special register number has 14 bits
            { 0xFC000000, "ERROR: 111111 00000 00000 00000 00000000000" },
        };

        [Theory, MemberData(nameof(Words))]
        public void DecodesTheFieldsAsTheInstructionSetDefinesThem(uint word, string mnemonic)
        {
            Assert.Equal(mnemonic, new Disassembler().DisassembleInstruction(0, word).Mnemonic);
        }
    }
}
