/*
 * Holds one 32-bit ELF section header. Read pulls the ten header fields in file order from the
 * owning ElfFile's shared reader. It then seeks to the section's file offset, copies the section
 * bytes into Content, and restores the reader position. Name and Index are looked up through the
 * ElfFile on every access, in its main string table and its SectionHeaders list.
 */
using System;
using System.Text;

namespace Peltatro.Microblaze.Elf {
    public class ElfSectionHeader : ElfFormatEntity {
			#region PublicEnums
        /// <summary>
        /// The int base lets SHT_LOUSER and SHT_HIUSER, which lie above int.MaxValue as unsigned
        /// numbers, be stored as negative values.
        /// </summary>
        public enum Sh_Type : int {
            SHT_NULL = 0,
            SHT_PROGBITS = 1,
            SHT_SYMTAB = 2,
            SHT_STRTAB = 3,
            SHT_RELA = 4,
            SHT_HASH = 5,
            SHT_DYNAMIC = 6,
            SHT_NOTE = 7,
            SHT_NOBITS = 8,
            SHT_REL = 9,
            SHT_SHLIB = 10,
            SHT_DYNSYM = 11,
            SHT_LOPROC = 0x70000000,
            SHT_HIGPROC = 0x7fffffff,
            SHT_LOUSER = unchecked((int) 0x80000000),
            SHT_HIUSER = -1
        }
			#endregion
        #region PrivateFields
        /// <summary>
        /// This is an offset into the main string table, which Name resolves, not the name text.
        /// </summary>
        private uint sh_name;
        private Sh_Type sh_type;
        private uint sh_flags;
        private uint sh_addr;
        private uint sh_offset;
        private uint sh_size;
        private uint sh_link;
        private uint sh_info;
        private uint sh_addralign;
        private uint sh_entsize; 
        private ElfFormatEntity associatedEntity;
        /// <summary>
        /// Stays null until Read runs, and is an empty array for a NOBITS section.
        /// </summary>
        private byte[] content;
        #endregion
        #region PublicProperties
        public uint Sh_name {
            get { return sh_name; }
        }

        public Sh_Type Sh_type {
            get { return sh_type; }
        }

        public uint Sh_flags {
            get { return sh_flags; }
        }

        public uint Sh_addr {
            get { return sh_addr; }
        }

        public uint Sh_offset {
            get { return sh_offset; }
        }

        public uint Sh_size {
            get { return sh_size; }
        }

        public uint Sh_link {
            get { return sh_link; }
        }

        public uint Sh_info {
            get { return sh_info; }
        }

        public uint Sh_addralign {
            get { return sh_addralign; }
        }

        public uint Sh_entsize {
            get { return sh_entsize; }
        }

        #endregion
			#region PublicProperties
        public string Name {
            // Resolved on each access, so the result follows the string table held by ElfFile.
            get { return ElfFile.GetNameFromMainStringTable(this.sh_name); }
        }

        public ElfFormatEntity AssociatedEntity {
            get { return associatedEntity; }
            set { associatedEntity = value; }
        }

        public int Index {
            get {
                // This is a linear search of ElfFile.SectionHeaders that returns -1 when this
                // header is not in that list.
                return ElfFile.SectionHeaders.IndexOf(this);
            }
        }

        public byte[] Content {
            get { return content; }
        }
			#endregion
        #region PublicConstructors
        public ElfSectionHeader(ElfFile elfFile) : base(elfFile) {
        }
        #endregion
        #region PublicMethods
        /// <summary>
        /// The reader must be positioned at the start of a header, since the ten reads take
        /// consecutive 4-byte words, 40 bytes in all.
        /// </summary>
        public void Read() {
            sh_name = ReadElf32Word(ElfFile.Reader);
            // A type number with no enum name still casts, and the field then holds an unnamed
            // value.
            sh_type = (Sh_Type) ReadElf32Word(ElfFile.Reader);
            sh_flags = ReadElf32Word(ElfFile.Reader);
            sh_addr = ReadElf32Word(ElfFile.Reader);
            sh_offset = ReadElf32Word(ElfFile.Reader);
            sh_size = ReadElf32Word(ElfFile.Reader);
            sh_link = ReadElf32Word(ElfFile.Reader);
            sh_info = ReadElf32Word(ElfFile.Reader);
            sh_addralign = ReadElf32Word(ElfFile.Reader);
            sh_entsize = ReadElf32Word(ElfFile.Reader);
            // pay attention not to disrupt other file pointer positions
            long pointerBefore = ElfFile.Reader.BaseStream.Position;
            // sh_offset is absolute from the start of the file, not relative to the header.
            ElfFile.Reader.BaseStream.Seek(this.sh_offset, System.IO.SeekOrigin.Begin);
            // The size is cast to int, so sizes above int.MaxValue become negative. A NOBITS
            // section (.bss) has no bytes in the file.
            content = (sh_type == Sh_Type.SHT_NOBITS) ? new byte[0] : ElfFile.Reader.ReadBytes((int) sh_size);
            // Restoring the position leaves the reader just after this header, so the next header
            // can be read straight after.
            ElfFile.Reader.BaseStream.Seek(pointerBefore, System.IO.SeekOrigin.Begin);

        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // Name is resolved through the string table, while the other fields print raw, with
            // the address and offset in hex.
            sb.AppendFormat("sh_name      : {0} \n", Name);
            sb.AppendFormat("sh_type      : {0} \n", sh_type);
            sb.AppendFormat("sh_flags     : {0} \n", sh_flags);
            sb.AppendFormat("sh_addr      : 0x{0:X} \n", sh_addr);
            sb.AppendFormat("sh_offset    : 0x{0:X} \n", sh_offset);
            sb.AppendFormat("sh_size      : {0} \n", sh_size);
            sb.AppendFormat("sh_link      : {0} \n", sh_link);
            sb.AppendFormat("sh_info      : {0} \n", sh_info);
            sb.AppendFormat("sh_addralign : {0} \n", sh_addralign);
            sb.AppendFormat("sh_entsize   : {0} \n", sh_entsize);
            return sb.ToString();
        }

			#endregion

    }
}
