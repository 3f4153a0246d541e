/*
 * Reads the ELF32 file header fields that follow the identification bytes and keeps them for other
 * parsing code. That code finds the entry point, the program and section header tables and the
 * section name string table through the getters. Construction reads nothing: Read must be called
 * with ElfFile.Reader positioned right after the identification, since it takes thirteen fields in
 * file order without seeking, 36 bytes in all. e_flags, e_ehsize and the two entry sizes have no
 * getter and show only in ToString.
 */
using System.Text;

namespace Peltatro.Microblaze.Elf
{
    public class ElfHeader : ElfFormatEntity
    {
        /// <summary>
        /// Values 0 to 4 are named in order, and 0xFF00 through 0xFFFF is a processor-specific
        /// range; a value read outside the names still casts and keeps its number.
        /// </summary>
        public enum E_Type
        {
            ET_NONE,
            ET_REL,
            ET_EXEC,
            ET_DYN,
            ET_CORE,
            ET_LOPROC  = 0xFF00,
            ET_HIPROC  = 0xFFFF
        }

        /// <summary>
        /// EV_CURRENT is 1; the version is read as a full 4-byte word before the cast.
        /// </summary>
        public enum E_Version
        { 
            EV_NONE,
            EV_CURRENT
        }

        private E_Type e_type;
        private ushort e_machine;
        private E_Version e_version;
        private uint e_entry;  /* Entry point virtual address */
        private uint e_phoff;  /* Program header table file offset */
        private uint e_shoff;  /* Section header table file offset */
        private uint e_flags;  /* Processor-specific flags */
        private ushort e_ehsize; /* ELF header size in bytes */
        private ushort e_phentsize; /* Program header table entry size */
        private ushort e_phnum;  /* Program header table entry count */
        private ushort e_shentsize;  /* Section header table entry size */
        private ushort e_shnum;  /*Section header table entry count */
        private ushort e_shstrndx;  /* Section header string table index */

        public E_Type E_type
        {
            get { return e_type; }
        }

        public ushort E_machine
        {
            get { return e_machine; }
        }

        public E_Version E_version
        {
            get { return e_version; }
        }

        public uint E_entry
        {
            get { return e_entry; }
        }

        public ushort E_phnum
        {
            get { return e_phnum; }
        }

        public ushort E_shnum
        {
            get { return e_shnum; }
        }

        public uint E_shoff
        {
            get { return e_shoff;}
        }

        public uint E_phoff
        {
            get { return e_phoff; }
        }

        public ushort E_shstrndx
        {
            get { return e_shstrndx; }
        }

        /// <summary>
        /// Holds only the file link; every field stays 0 until Read runs.
        /// </summary>
        public ElfHeader(ElfFile elfFile)
            : base(elfFile)
        {
        }

        public void Read()
        {
            // Each read advances the shared reader, so the order of these statements is the file
            // layout and must not change.
            e_type = (E_Type)this.ReadElf32Half(this.ElfFile.Reader);
            e_machine = this.ReadElf32Half(this.ElfFile.Reader);
            // A value with no name, say 2, is kept as it is and printed as 2 by ToString.
            e_version = (E_Version)this.ReadElf32Word(this.ElfFile.Reader);
            e_entry = this.ReadElf32Addr(this.ElfFile.Reader);
            e_phoff = this.ReadElf32Off(this.ElfFile.Reader);
            e_shoff = this.ReadElf32Off(this.ElfFile.Reader);
            e_flags = this.ReadElf32Word(this.ElfFile.Reader);
            e_ehsize = this.ReadElf32Half(this.ElfFile.Reader);
            e_phentsize = this.ReadElf32Half(this.ElfFile.Reader);
            e_phnum = this.ReadElf32Half(this.ElfFile.Reader);
            e_shentsize = this.ReadElf32Half(this.ElfFile.Reader);
            e_shnum = this.ReadElf32Half(this.ElfFile.Reader);
            e_shstrndx = this.ReadElf32Half(this.ElfFile.Reader);
       }

        /// <summary>
        /// The entry counts print in decimal and the other numbers in hex, with each line ending in
        /// a space and a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("e_type      : {0} \n", e_type);
            stringBuilder.AppendFormat("e_machine   : 0x{0:X} \n", e_machine);
            stringBuilder.AppendFormat("e_version   : {0} \n", e_version);
            stringBuilder.AppendFormat("e_entry     : 0x{0:X} \n", e_entry);
            stringBuilder.AppendFormat("e_phoff     : 0x{0:X} \n", e_phoff);
            stringBuilder.AppendFormat("e_shoff     : 0x{0:X} \n", e_shoff);
            stringBuilder.AppendFormat("e_flags     : 0x{0:X} \n", e_flags);
            stringBuilder.AppendFormat("e_ehsize    : 0x{0:X} \n", e_ehsize);
            stringBuilder.AppendFormat("e_phentsize : 0x{0:X} \n", e_phentsize);
            stringBuilder.AppendFormat("e_phnum     : {0} \n", e_phnum);
            stringBuilder.AppendFormat("e_shentsize : 0x{0:X} \n", e_shentsize);
            stringBuilder.AppendFormat("e_shnum     : {0} \n", e_shnum);
            stringBuilder.AppendFormat("e_shstrndx  : 0x{0:X} \n", e_shstrndx);
            return stringBuilder.ToString();
        }
    }
}
