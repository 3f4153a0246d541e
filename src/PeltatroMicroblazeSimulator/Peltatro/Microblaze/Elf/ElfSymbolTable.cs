/*
 * Parses the symbol table held in one section. Read seeks to the section's file offset and has
 * each ElfSymbolTableEntry read itself in turn from the shared reader. It then restores the reader
 * position so surrounding parsing is undisturbed. DumpToConsole prints the count and one line per
 * collected entry.
 */
using System;
using System.Collections.Generic;

namespace Peltatro.Microblaze.Elf {
    public class ElfSymbolTable : ElfFormatEntity {
			#region PublicProperties
        public List<ElfSymbolTableEntry> Entries {
            get { return entries; }
            set { entries = value; }
        }
			#endregion
 
        #region PrivateFields
        /// <summary>
        /// Read appends without clearing, so calling it twice leaves each entry in the list twice.
        /// </summary>
        private List<ElfSymbolTableEntry> entries = new List<ElfSymbolTableEntry>();
        private ElfSectionHeader sectionHeader;
        #endregion
        #region PublicConstructors
        public ElfSymbolTable(ElfSectionHeader section) : base(section.ElfFile) {
            sectionHeader = section;
        }
        #endregion
        #region PublicMethods
        public void Read() {
            // pay attention not to disrupt other file pointer positions
            long pointerBefore = ElfFile.Reader.BaseStream.Position;
            ElfFile.Reader.BaseStream.Seek(this.sectionHeader.Sh_offset, System.IO.SeekOrigin.Begin);
            // The entry count is section size divided by entry size: 160 bytes of 16-byte entries
            // gives 10. An entry size of 0 throws DivideByZeroException, and any remainder bytes
            // are ignored.
            uint entryCount = this.sectionHeader.Sh_size / this.sectionHeader.Sh_entsize;
            for (int i = 0; i < entryCount; i++) {
                ElfSymbolTableEntry symbolTableEntry = new ElfSymbolTableEntry(ElfFile);
                // Entries are read back to back, since each Read advances the shared reader to the
                // next entry.
                symbolTableEntry.Read();
                entries.Add(symbolTableEntry);
            }
            ElfFile.Reader.BaseStream.Seek(pointerBefore, System.IO.SeekOrigin.Begin);

        }

        public void DumpToConsole() {
            // Prints the count first, then each entry indented by three spaces.
            Console.WriteLine("Symbol table (entries: {0})", entries.Count);
            foreach (ElfSymbolTableEntry entry in Entries) {
                Console.WriteLine("   " + entry.ToString());
            }
        } 
			#endregion
    }
}
