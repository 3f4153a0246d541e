/*
 * Exception for ELF reading errors, such as a section that is not a string table.
 */
using System;


namespace Peltatro.Microblaze.Elf
{
  public class ElfReaderException : Exception
  {
    /// <summary>
    /// Passes the message straight to the base Exception and keeps no other data.
    /// </summary>
    public ElfReaderException(string message)
      : base(message)
    {
    }
  }
}
