using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Peltatro.Microblaze.Elf
{
  /// <summary>
  /// Information about an Elf file
  /// </summary>
  public class ElfIdentification
  {
    // Bits of the file class
    public enum Ei_Class
    {
      /// <summary>
      /// The enum values 0, 1 and 2 match the identification byte codes, which Read relies on
      /// through its casts.
      /// </summary>
      ElfClassNone,           // Invalid class type
      ElfClass32,             // 32 bit class type
      ElfClass64              // 64 bit class type
    }

    public enum Ei_Data
    {
      /// <summary>
      /// The values 0, 1 and 2 match the data-encoding byte codes; Read compares against them
      /// directly.
      /// </summary>
      ElfDataNone,              // Invalid data encoding
      ElfData2Lsb,              // Little endian
      ElfData2Msb               // Big endian
    }           

    /// <summary>
    /// Class type of the Elf file
    /// </summary>
    private Ei_Class ei_class;

    /// <summary>
    /// Endianness of the Elf file
    /// </summary>
    private Ei_Data ei_data;
    
    /// <summary>
    /// Version of the Elf file fomat
    /// </summary>
    private int ei_version;    
     

    /// <summary>
    /// Get the class type of the file
    /// </summary>
    public Ei_Class Ei_class
    {
      get { return ei_class; }
    }

    /// <summary>
    /// Get the endianness of the Elf file
    /// </summary>
    public Ei_Data Ei_data
    {
      get { return ei_data; }
    }

    /// <summary>
    /// Get the version of the Elf file format
    /// </summary>
    public int Ei_version
    {
      get { return ei_version; }
    }
    
    

    /// <summary>
    /// Read the identification info from the reader.
    /// </summary>
    /// <param name="reader"></param>
    public void Read(BinaryReader reader)
    {
      // Read the 16 identification byes
      byte[] identBytes = reader.ReadBytes(16);

      // Verify the format of the file
      if (identBytes[0] != 0x7F || identBytes[1] != 0x45 ||
        identBytes[2] != 0x4C || identBytes[3] != 0x46)
      {
        // A file without the four-byte magic fails here before any class or encoding is trusted.
        throw new Exception();
      }

      // Next byte is the class code
      ei_class = (identBytes[4] == (byte)Ei_Class.ElfClass32) ? Ei_Class.ElfClass32 :
                 (identBytes[4] == (byte)Ei_Class.ElfClass64) ? Ei_Class.ElfClass64 : 
                  Ei_Class.ElfClassNone;

      // Next byte is endianness
      ei_data = (identBytes[5] == (byte)Ei_Data.ElfData2Lsb) ? Ei_Data.ElfData2Lsb :
                (identBytes[5] == (byte)Ei_Data.ElfData2Msb) ? Ei_Data.ElfData2Msb :
                 Ei_Data.ElfDataNone;

      // Next byte is Elf format version
      ei_version = identBytes[6];
    }

    /// <summary>
    /// Format the object for dump.
    /// </summary>
    /// <returns>A string containing values in this class, fit for display</returns>
    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();

      // Each line ends in a space plus "\n", not Environment.NewLine.
      builder.AppendFormat("EI_CLASS   : {0} \n", ei_class);
      builder.AppendFormat("EI_DATA    : {0} \n", ei_data);
      builder.AppendFormat("EI_VERSION : {0} \n", ei_version);

      return builder.ToString();
    } 
  }
}
