using System;
using System.Windows.Forms;



namespace Peltatro.Microblaze.Simulator.Engine
{
  /// <summary>
  /// Exception that is thrown during instruction execution when the instruction
  /// cannot be interpreted.
  /// </summary>
  class DecodeException : Exception
  {
    /// <summary>
    /// These fields are captured at throw time and only used to build Message.
    /// </summary>
    uint address;
    uint value;
    string mnemonic;

    /// <summary>
    /// Create an instance of the exception class
    /// </summary>
    /// <param name="address">Address of the instruction</param>
    /// <param name="value">Value of the instruction</param>
    /// <param name="mnemonic">mnemonic of the instruction</param>
    public DecodeException(uint address, uint value, string mnemonic)
    {
      this.address = address;
      this.value = value;
      this.mnemonic = mnemonic;
    }

    /// <summary>
    /// Return the message associated with the exception.
    /// </summary>
    public override string Message
    {
      get
      {
        // Value and address are printed in uppercase hex, for example "0x1000".
        return string.Format("Unable to decode instruction {0} (0x{1:X}) at address 0x{2:X}", 
                      mnemonic, value, address);
      }
    }
  }
}
