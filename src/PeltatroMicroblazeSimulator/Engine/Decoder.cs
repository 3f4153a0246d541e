/*
 * Turns a 32-bit MicroBlaze instruction word into the Instruction object that models it, keyed by
 * the top six opcode bits and, where opcodes are shared, by sub-fields of the word. Decode first
 * splits the word into opcode, rD, rA, rB and a sign-extended 16-bit immediate, keeping the
 * register fields and immediate in fields that the later tests read. It then walks an ordered
 * chain of checks and returns on the first match. The order matters, because some opcodes are
 * taken partly by an early test and the rest by a later one. Words that match no test, and
 * undefined sub-codes, become ErrorInstruction, while an instruction constructor may still throw
 * UnknownInstructionException.
 */
using System;
using System.Text;
using Peltatro.Microblaze.Simulator.Engine.Instructions;

namespace Peltatro.Microblaze.Simulator.Engine
{
    class Decoder
    {
        /// <summary>
        /// When set, Decode writes a console line for the floating-point opcode group it does not
        /// model; it starts true and nothing here changes it.
        /// </summary>
        private bool debug = true;

        /// <summary>
        /// These fields are overwritten at the start of every Decode call, so they hold only the
        /// current word's fields and carry state between calls on one Decoder instance.
        /// </summary>
        private uint destinationRegister;
        private uint sourceRegisterA;
        private uint sourceRegisterB;
        private int immediateValue;

        public Instruction Decode(uint address, uint value)
        {
            // Variables
            uint opCode = (value >> 26) & 0x3F;
            destinationRegister = (value >> 21) & 0x1F;
            sourceRegisterA = (value >> 16) & 0x1F;
            sourceRegisterB = (value >> 11) & 0x1F;
            // Shifting the low 16 bits to the top, casting to int and shifting back right is an
            // arithmetic shift that sign-extends: 0xFFFF becomes -1, while 0x7FFF stays 32767.
            immediateValue = (int)((value & 0xFFFF) << 16) >> 16;

            // Arithmetic
            if (value == 0) return new Nop(address, value);
            // The all-zero word is caught just before this test, since it would otherwise match
            // add. The mask 0x39 ignores opcode bits 1 and 2, so opcodes 0x00, 0x02, 0x04 and 0x06
            // all give Add, and 0x08 through 0x0E in steps of two give Addi.
            if ((opCode & 0x39) == 0x00) return new Add(address, value);           //111001
            if ((opCode & 0x39) == 0x08) return new Addi(address, value);
            
            if (opCode == 0x21) return new And(address, value);                         //100001
            if (opCode == 0x29) return new Andi(address, value);                        //101001
            // Opcode 0x23 with bit 10 set falls through to the Pcmpne test further down.
            if (opCode == 0x23 && ((value >> 10) & 0x01) == 0) return new Andn(address, value); //100011
            if (opCode == 0x2B) return new Andni(address, value);                       //101011

            if (opCode == 0x27)                                                         //100111
            {
                // Only the low four bits of rD pick the comparison; bit 4 is left to the
                // instruction class, which for Bgti marks the delayed form (0x14 against 0x04).
                // Sub-codes 6 to 15 give ErrorInstruction.
                uint subOpCode = (destinationRegister & 0x0F);
                if (subOpCode == 0x00) return new Beq(address, value);
                if (subOpCode == 0x01) return new Bne(address, value);
                if (subOpCode == 0x02) return new Blt(address, value);
                if (subOpCode == 0x03) return new Ble(address, value);
                if (subOpCode == 0x04) return new Bgt(address, value);
                if (subOpCode == 0x05) return new Bge(address, value);
                return new ErrorInstruction(address, value);
            }

            if (opCode == 0x2F)                                                         //101111
            {
                // Same sub-code numbering as the register branches above, tested in a different
                // order; each test is an exact match, so the order does not change the result.
                if ((destinationRegister & 0x0F) == 0x00) return new Beqi(address, value);
                if ((destinationRegister & 0x0F) == 0x05) return new Bgei(address, value);
                if ((destinationRegister & 0x0F) == 0x04) return new Bgti(address, value);
                if ((destinationRegister & 0x0F) == 0x03) return new Blei(address, value);
                if ((destinationRegister & 0x0F) == 0x02) return new Blti(address, value);
                if ((destinationRegister & 0x0F) == 0x01) return new Bnei(address, value);

                return new ErrorInstruction(address, value);
            }

            // For register and immediate branches alike the rA field holds the brk code.
            if (opCode == 0x26)                                                         //100110
            {
                if (sourceRegisterA == 0x0C) return new Brk(address, value);
                return new Br(address, value);
            }

            if (opCode == 0x2E)                                                         //101110
            {
                if (sourceRegisterA == 0x0C) return new Brki(address, value);
                return new Bri(address, value);
            }

            if (opCode == 0x11) return new Bs(address, value);                          //010001
            if (opCode == 0x19) return new Bsi(address, value);                         //011001

            if (opCode == 0x16)                                                         //010110
            {
                // The floating-point group is not modelled: with debug set it prints the candidate
                // mnemonics, then returns ErrorInstruction whatever the sub-code.
                if (debug) Console.WriteLine("fadd OR frsub OR fmul OR fdiv OR fcmp");
                return new ErrorInstruction(address, value);
            }

            // Get and put share opcode 0x1B; bit 15 is set for put, which the Put line below returns.
            if (opCode == 0x1B && (value & 0x8000) == 0) return new Get(address, value); //011011
            if (opCode == 0x12) return new Idiv(address, value);                        //010010
            if (opCode == 0x2C) return new Imm(address, value);                         //101100

            if (opCode == 0x30) return new Lbu(address, value);                         //110000
            if (opCode == 0x38) return new Lbui(address, value);                        //111000
            if (opCode == 0x31) return new Lhu(address, value);                         //110001
            if (opCode == 0x39) return new Lhui(address, value);                        //111001
            if (opCode == 0x32) return new Lw(address, value);                          //110010
            if (opCode == 0x3A) return new Lwi(address, value);                         //111010
            
            if (opCode == 0x25)                                                         //100101
            {
                // Bits 14 and 15 choose mts when both are set or mfs when only bit 15 is set;
                // otherwise rA picks msrclr (1) or msrset (0), and any other rA is an error.
                uint code = (value >> 14) & 0x03;
                if (code == 0x03) return new Mts(address, value);
                if (code == 0x02) return new Mfs(address, value);

                if (sourceRegisterA == 0x01) return new Msrclr(address, value);
                if (sourceRegisterA == 0x00) return new Msrset(address, value);

                return new ErrorInstruction(address, value);
            }
            
            if (opCode == 0x10) return new Mul(address, value);                         //010000
            if (opCode == 0x18) return new Muli(address, value);                        //011000

            if (opCode == 0x20)                                                         //100000
            {
                // Bit 10 splits or (clear) from pcmpbf (set).
                if (((value >> 10) & 0x01) == 0) return new Or(address, value);
                if (((value >> 10) & 0x01) == 1) return new Pcmpbf(address, value);
                throw new UnknownInstructionException(value);
            }
             
            if (opCode == 0x28) return new Ori(address, value);                         //101000

            if (opCode == 0x22)                                                         //100010
            {
                // Bit 10 clear gives xor, set gives pcmpeq.
                if (((value >> 10) & 0x01) == 0) return new Xor(address, value);
                return new Pcmpeq(address, value);
            }
            // Bit 10 separates andn, returned above, from pcmpne.
            if (opCode == 0x23) return new Pcmpne(address, value);                      //100011

            // Reached only by opcode 0x1B words with bit 15 set, because the Get test above
            // returns every other 0x1B word.
            if (opCode == 0x1B) return new Put(address, value);                         //011011

            // Same masking as Add and Addi: opcodes 0x01, 0x03, 0x05 and 0x07 land here, and bit 0
            // of the word splits rsub from cmp; 0x09 to 0x0F in steps of two give Rsubi.
            if ((opCode & 0x39) == 0x01)                                                //111001
            {
                if ((value & 0x01) == 0) return new Rsub(address, value);
                return new Cmp(address, value);
            }
            if ((opCode & 0x39) == 0x09) return new Rsubi(address, value);              //111001

            // The return kind lives in the rD field.
            if (opCode == 0x2D)                                                         //101101
            {
                // rD values 0x10, 0x11, 0x12 and 0x14 select rtsd, rtid, rtbd and rted; any other
                // rD becomes ErrorInstruction.
                if (destinationRegister == 0x12) return new Rtbd(address, value);
                if (destinationRegister == 0x11) return new Rtid(address, value);
                if (destinationRegister == 0x14) return new Rted(address, value);
                if (destinationRegister == 0x10) return new Rtsd(address, value);
                return new ErrorInstruction(address, value);
            }

            if (opCode == 0x34) return new Sb(address, value);                          //110100
            if (opCode == 0x3C) return new Sbi(address, value);                         //111100

            if (opCode == 0x24)                                                         //100100
            {
                // The whole sign-extended immediate must equal the sub-code exactly, so 0x0041 is
                // srl, but 0x0141 matches nothing and gives ErrorInstruction.
                if (immediateValue == 0x01) return new Sra(address, value);
                if (immediateValue == 0x21) return new Src(address, value);
                if (immediateValue == 0x41) return new Srl(address, value);
                if (immediateValue == 0x61) return new Sext16(address, value);
                if (immediateValue == 0x60) return new Sext8(address, value);
                if (immediateValue == 0x64) return new Wdc(address, value);
                if (immediateValue == 0x68) return new Wic(address, value);
                return new ErrorInstruction(address, value);
            }

            if (opCode == 0x35) return new Sh(address, value);                          //110101
            if (opCode == 0x3D) return new Shi(address, value);                         //111101
            if (opCode == 0x36) return new Sw(address, value);                          //110110
            if (opCode == 0x3E) return new Swi(address, value);                         //111110
            if (opCode == 0x22) return new Xor(address, value);                         //100010
            if (opCode == 0x2A) return new Xori(address, value);                        //101010

            // Opcodes that no test above matches end here with ErrorInstruction rather than an
            // exception.
            return new ErrorInstruction(address, value);
        }
    }
}
