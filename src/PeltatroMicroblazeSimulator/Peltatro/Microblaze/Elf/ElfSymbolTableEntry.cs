/*
 * Reads one 32-bit ELF symbol table entry from the reader of its ElfFile and exposes its fields.
 * The name is resolved through the file's symbol string table, and the info byte is split into
 * binding and type. Read consumes the six fields in file order, so the reader must already be
 * positioned at the entry. Until Read runs, every field is zero.
 */
using System;

namespace Peltatro.Microblaze.Elf
{
	public class ElfSymbolTableEntry : ElfFormatEntity
	{
		private uint st_name;
		private uint st_value;
		private uint st_size;
		private byte st_info;
		private byte st_other;
		private ushort st_shndx;

		public byte St_other
		{
			get
			{
				return st_other;
			}
		}

		public ushort St_shndx
		{
			get
			{
				return st_shndx;
			}
		}

		public uint St_value
		{
			get
			{
				return st_value;
			}
		}

		public uint St_size
		{
			get
			{
				return st_size;
			}
		}

		public string Name
		{
			get
			{				
				return this.ElfFile.GetNameFromSymbolStringTable(st_name);
			}
		}

		public enum SymbolBinding
		{
			STB_LOCAL = 0,	/* Local symbol */
			STB_GLOBAL = 1,	/* Global symbol */
			STB_WEAK = 2,	/* Weak symbol */
			STB_LOPROC = 13,	/* Processor-specific semantics */
			STB_HIPROC = 15	/* Processor-specific semantics */
		}

		public static uint Elf32_St_Bind(uint i)
		{
			return i >> 4;
		}

		public SymbolBinding Binding
		{
			get
			{
				// The binding is the high four bits of st_info; e.g. 0x12 gives binding 1,
				// STB_GLOBAL, and type 2, STT_FUNC. A value with no enum member is still cast
				// without error.
				return (SymbolBinding)Elf32_St_Bind(st_info);
			}
		}

		public enum SymbolType
		{
			STT_NOTYPE = 0,	/* No specified type */
			STT_OBJECT = 1,	/* Data object */
			STT_FUNC = 2,	/* Function */
			STT_SECTION = 3,	/* Code or data section */
			STT_FILE = 4,	/* Source file */
			STT_LOPROC = 13,	/* Processor-specific semantics */
			STT_HIPROC = 15	/* Processor-specific semantics */
		}

		public static uint Elf32_St_Type(uint i)
		{
			return i & 0xf;
		}

		public static uint Elf32_St_Info(uint b, uint t)
		{
			// This reverses the two splits: binding 1 and type 2 give (1 << 4) + 2 = 0x12.
			return (b << 4) + (t & 0xf);
		}

		public SymbolType Type
		{
			get
			{
				return (SymbolType)Elf32_St_Type(st_info);
			}
		}

		public ElfSymbolTableEntry(ElfFile elfFile) : base(elfFile)
		{

		}

		public void Read()
		{
			st_name	= this.ReadElf32Word(this.ElfFile.Reader);
		    st_value = this.ReadElf32Addr(this.ElfFile.Reader);
		    st_size	= this.ReadElf32Word(this.ElfFile.Reader);
		    st_info	= this.ReadByte(this.ElfFile.Reader);
		    st_other = this.ReadByte(this.ElfFile.Reader);
			st_shndx = this.ReadElf32Half(this.ElfFile.Reader);
		}

		public override string ToString()
		{
			return string.Format("{0} - value: {1} size: {2} bind: {3} type: {4} index: {5}", Name, st_value, st_size, Binding, Type, st_shndx);
		}
	}
}
