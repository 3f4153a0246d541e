/*
 * Wraps one Decoder to turn either a single instruction word or a byte buffer into Instruction
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peltatro.Microblaze.Simulator.Engine.Instructions;

namespace Peltatro.Microblaze.Simulator.Engine
{
    public class Disassembler
    {
        private Decoder decoder = new Decoder();

        public Instruction DisassembleInstruction(uint address, uint instruction)
        {
            // Any exception from decoding, such as an instruction constructor's
            // UnknownInstructionException, is caught and reported as null.
            try
            {
                return decoder.Decode(address, instruction);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public List<Instruction> Disassemble(uint address, byte[] bytes)
        {
            List<Instruction> disassembledInstructions = new List<Instruction>();

            for (int index = 0; index < bytes.Length; index += 4)
            {
                // Bytes are read big-endian, most significant first: 0x30 0x60 0x00 0x04 gives
                // 0x30600004, which is addi r3, r0, 4. Mixing + and | gives the same value because
                // the shifted bytes never overlap.
                uint word = (uint)((bytes[index] << 24) | (bytes[index + 1] << 16) + (bytes[index + 2] << 8) + (bytes[index + 3]));
                // Unlike DisassembleInstruction, this loop lets exceptions from Decode propagate;
                // each word's address is the base plus its byte offset.
                Instruction instruction = decoder.Decode((uint)(index + address), word);
                disassembledInstructions.Add(instruction);
            }

            return disassembledInstructions;
        }
    }
}
