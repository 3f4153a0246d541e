/*
 * Builds the executables that the simulator tests load, with the layout described in the summary
 * below. Write lays out the 52-byte header, then the section contents back to back, then a
 * word-aligned table of six 40-byte section headers. It returns the path of a temporary file,
 * which the caller deletes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Peltatro.Microblaze.Simulator.Tests
{
    /// <summary>
    /// Writes a big-endian ELF32 MicroBlaze executable (EM_MICROBLAZE 189) by hand, as no MicroBlaze
    /// toolchain exists here: .text at address 0, a NOBITS .bss at BssAddress whose file offset
    /// points at the code, .symtab with one global function symbol per name, .strtab and .shstrtab.
    /// </summary>
    static class ElfBuilder
    {
        public const uint BssAddress = 0x300;

        /// <summary>
        /// Type A instruction word: a 6-bit opcode, then 5-bit rd, ra and rb fields, with fn in the
        /// low 11 bits.
        /// </summary>
        public static uint A(uint op, uint rd, uint ra, uint rb, uint fn = 0)
        {
            return op << 26 | rd << 21 | ra << 16 | rb << 11 | fn;
        }

        public static uint B(uint op, uint rd, uint ra, int imm)
        {
            // Type B instruction word: the immediate is cut to its low 16 bits, so -8 becomes
            // 0xFFF8.
            return op << 26 | rd << 21 | ra << 16 | ((uint)imm & 0xFFFF);
        }

        public static string Write(uint[] code, params (string Name, uint Address)[] functions)
        {
            List<byte> text = new List<byte>(), symtab = new List<byte>(), strtab = new List<byte> { 0 };
            foreach (uint word in code) Put(text, word, 4);
            // The first symbol entry is the 16-byte null symbol. strtab starts with a zero byte,
            // so name offset 0 is the empty name.
            symtab.AddRange(new byte[16]);
            foreach (var function in functions)
            {
                // Each entry stores the name's offset in strtab, the address and a size of 0, then
                // info, other and section index 1.
                Put(symtab, (uint)strtab.Count, 4); Put(symtab, function.Address, 4); Put(symtab, 0, 4);
                Put(symtab, 0x12, 1); Put(symtab, 0, 1); Put(symtab, 1, 2);   // GLOBAL FUNC in .text
                strtab.AddRange(Encoding.ASCII.GetBytes(function.Name + "\0"));
            }
            byte[] shstrtab = Encoding.ASCII.GetBytes("\0.text\0.bss\0.symtab\0.strtab\0.shstrtab\0");

            uint offText = 52, offSym = offText + (uint)text.Count, offStr = offSym + (uint)symtab.Count;
            // Rounds the section header table's offset up to a multiple of 4, so 0x5D becomes
            // 0x60.
            uint offShs = offStr + (uint)strtab.Count, offSh = (offShs + (uint)shstrtab.Length + 3) & ~3u;

            // e_ident: 32-bit class (1), big-endian data (2), version 1.
            List<byte> file = new List<byte> { 0x7F, (byte)'E', (byte)'L', (byte)'F', 1, 2, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            foreach (uint field in new uint[] { 2, 189 }) Put(file, field, 2);
            foreach (uint field in new uint[] { 1, 0, 0, offSh, 0 }) Put(file, field, 4);
            // e_ehsize 52, no program headers, and six section headers of 40 bytes each, with
            // their names in section 5.
            foreach (uint field in new uint[] { 52, 0, 0, 40, 6, 5 }) Put(file, field, 2);
            file.AddRange(text); file.AddRange(symtab); file.AddRange(strtab); file.AddRange(shstrtab);
            while (file.Count < offSh) file.Add(0);

            // Each row gives the name offset in shstrtab, type, flags, address, offset, size,
            // link, info, alignment and entry size. .symtab links to section 4 for its names and
            // holds 16-byte entries.
            uint[][] sections = {
                new uint[10],
                new uint[] { 1, 1, 6, 0, offText, (uint)text.Count, 0, 0, 4, 0 },
                new uint[] { 7, 8, 3, BssAddress, offText, 16, 0, 0, 4, 0 },
                new uint[] { 12, 2, 0, 0, offSym, (uint)symtab.Count, 4, 1, 4, 16 },
                new uint[] { 20, 3, 0, 0, offStr, (uint)strtab.Count, 0, 0, 1, 0 },
                new uint[] { 28, 3, 0, 0, offShs, (uint)shstrtab.Length, 0, 0, 1, 0 } };
            foreach (uint[] section in sections)
                foreach (uint field in section) Put(file, field, 4);

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".elf");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        private static void Put(List<byte> bytes, uint value, int size)
        {
            // Writes the most significant byte first.
            for (int i = size - 1; i >= 0; i--) bytes.Add((byte)(value >> (8 * i)));
        }
    }
}
