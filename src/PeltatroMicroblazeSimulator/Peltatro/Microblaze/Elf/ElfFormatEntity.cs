/*
 * Base for parsed ELF structures, tying each one to its ElfFile and offering readers that pull
 * fields from a BinaryReader in sequence. Multi-byte reads take their byte order from the file's
 * identification, so the identification must already be read before any of them run. Off and Addr
 * are plain aliases of the 4-byte word.
 */
using System.Text;
using System.IO;

namespace Peltatro.Microblaze.Elf
{
    public abstract class ElfFormatEntity
    {
        private ElfFile elfFile;

        public ElfFile ElfFile
        {
            get { return elfFile; }
        }
        
        public ElfFormatEntity(ElfFile elfFile)
        {
            this.elfFile = elfFile;
        }

        protected byte[] ReadBytes(BinaryReader reader, int count)
        {
            return reader.ReadBytes(count);
        }

        protected string ReadString(BinaryReader reader, int count)
        {
            StringBuilder stringBuilder = new StringBuilder();
            byte[] bytes = reader.ReadBytes(count);

            // Each byte becomes one char by its numeric value, NUL bytes included, so nothing is
            // trimmed at a terminator.
            for (int i = 0; i < count; i++) stringBuilder.Append((char)bytes[i]);

            return stringBuilder.ToString();
        }

        protected ushort ReadElf32Half(BinaryReader reader)
        {
            byte b1 = reader.ReadByte();
            byte b2 = reader.ReadByte();
            ushort value = 0;

            // Bytes 0x01, 0x02 give 0x0102 in big-endian files and 0x0201 otherwise.
            if (elfFile.Identification.Ei_data == ElfIdentification.Ei_Data.ElfData2Msb)
            {
                value = (ushort)((b1<<8) | b2);
            }
            else
            {
                value = (ushort)((b2 << 8) | b1);
            }

            return value;
        }

        protected byte ReadByte(BinaryReader reader)
        {
            return reader.ReadByte();
        }

        protected uint ReadElf32Word(BinaryReader reader)
        {
            byte b1 = reader.ReadByte();
            byte b2 = reader.ReadByte();
            byte b3 = reader.ReadByte();
            byte b4 = reader.ReadByte();
            uint value = 0;

            if (elfFile.Identification.Ei_data == ElfIdentification.Ei_Data.ElfData2Msb)
            {
                // Bytes 01 02 03 04 give 0x01020304 here and 0x04030201 in the other branch. A
                // first byte of 0x80 or more shifts into the int sign bit, but the cast back to
                // uint keeps the bits.
                value = (uint)((b1 << 24) | (b2 << 16) | (b3 << 8) | b4);
            }
            else
            {

                value = (uint)((b4 << 24) | (b3 << 16) | (b2 << 8) | b1);
            }

            return value;
        }

        protected uint ReadElf32Off(BinaryReader reader)
        {
            return ReadElf32Word(reader);
        }

        protected uint ReadElf32Addr(BinaryReader reader)
        {
            return ReadElf32Word(reader);
        }
    }
}
