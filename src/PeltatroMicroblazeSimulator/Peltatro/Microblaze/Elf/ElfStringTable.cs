using System.Linq;
using System.Text;
using System.IO;

namespace Peltatro.Microblaze.Elf
{
  /// <summary>
  /// Holds one string table section; call Read before GetString, because rawData stays null until
  /// Read has run.
  /// </summary>
  public class ElfStringTable : ElfFormatEntity
  {
    // Header of this section
    private ElfSectionHeader sectionHeader;

    // Raw data of this section.
    private byte[] rawData;



    public byte[] RawData
    {
      get { return rawData; }      
    }

    public ElfStringTable(ElfSectionHeader section)
      : base(section.ElfFile)
    {
      this.sectionHeader = section;

      // The constructor rejects any section that is not of type SHT_STRTAB, so an instance always
      // wraps a string table.
      if (section.Sh_type != ElfSectionHeader.Sh_Type.SHT_STRTAB)
        throw new ElfReaderException("Section is not a string table");     
    }

    /// <summary>
    /// Index is a byte offset into the table, not a string number. Reading runs to the next zero
    /// byte, so an index that points mid-string returns the tail, for example offset 3 in "\0abc\0"
    /// gives "c".
    /// </summary>
    public string GetString(uint index)
    {
      StringBuilder builder = new StringBuilder();      
      
      //parse until we reach the terminating zero.
      for (uint i = index; rawData[i] !=0; i++)      
        builder.Append((char)rawData[i]);     

      return builder.ToString();
    }
    
    /// <summary>
    /// Load the string table section.
    /// </summary>
    public void Read()
    {
      //Save current position
      long pos = this.ElfFile.Reader.BaseStream.Position; 
      
      //move to where the data is.
      this.ElfFile.Reader.BaseStream.Seek(sectionHeader.Sh_offset, SeekOrigin.Begin);

      // The cast to int limits a section to int.MaxValue bytes.
      rawData = ElfFile.Reader.ReadBytes((int)sectionHeader.Sh_size);
                 
      //Restore the orginal position.
      this.ElfFile.Reader.BaseStream.Seek(pos, SeekOrigin.Begin); 
    }
  }
}
