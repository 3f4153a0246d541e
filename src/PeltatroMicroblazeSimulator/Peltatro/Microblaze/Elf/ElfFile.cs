using System.Collections.Generic;
using System.IO;

namespace Peltatro.Microblaze.Elf
{
    /// <summary>
    /// An ELF file read whole: identification, header, section headers with their contents, the
    /// section name string table, and the symbol table with its string table.
    /// </summary>
    public class ElfFile
    {
        private BinaryReader reader;
        private ElfIdentification identification = new ElfIdentification();
        private ElfHeader header;
        private List<ElfSectionHeader> sectionHeaders = new List<ElfSectionHeader>();
        private ElfStringTable mainStringTable;
        private ElfStringTable symbolStringTable;
        private ElfSymbolTable symbolTable;

        public BinaryReader Reader
        {
            get { return reader; }
        }

        public ElfIdentification Identification
        {
            get { return identification; }
        }

        public ElfHeader Header
        {
            get { return header; }
        }

        public List<ElfSectionHeader> SectionHeaders
        {
            get { return sectionHeaders; }
        }

        /// <summary>
        /// Null when the file has no SHT_SYMTAB section.
        /// </summary>
        public ElfSymbolTable SymbolTable
        {
            get { return symbolTable; }
        }

        /// <summary>
        /// The file is read into memory at once, so nothing stays open.
        /// </summary>
        public ElfFile(string fileName)
        {
            reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(fileName)));
            // The identification decides the byte order of every later read.
            identification.Read(reader);
            header = new ElfHeader(this);
            header.Read();

            reader.BaseStream.Seek(header.E_shoff, SeekOrigin.Begin);
            for (int i = 0; i < header.E_shnum; i++)
            {
                ElfSectionHeader sectionHeader = new ElfSectionHeader(this);
                sectionHeader.Read();
                sectionHeaders.Add(sectionHeader);
            }

            ElfSectionHeader names = sectionHeaders[header.E_shstrndx];
            mainStringTable = new ElfStringTable(names);
            mainStringTable.Read();
            names.AssociatedEntity = mainStringTable;

            foreach (ElfSectionHeader section in sectionHeaders)
            {
                if (section.Sh_type != ElfSectionHeader.Sh_Type.SHT_SYMTAB) continue;
                symbolTable = new ElfSymbolTable(section);
                symbolTable.Read();
                section.AssociatedEntity = symbolTable;

                ElfSectionHeader strings = sectionHeaders[(int)section.Sh_link];
                symbolStringTable = new ElfStringTable(strings);
                symbolStringTable.Read();
                strings.AssociatedEntity = symbolStringTable;
            }
        }

        public string GetNameFromMainStringTable(uint offset)
        {
            return mainStringTable.GetString(offset);
        }

        public string GetNameFromSymbolStringTable(uint offset)
        {
            return symbolStringTable.GetString(offset);
        }
    }
}
