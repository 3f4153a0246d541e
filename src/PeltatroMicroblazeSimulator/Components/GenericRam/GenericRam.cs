using System;
using System.Windows.Forms;

using Peltatro.Microblaze.Simulator.Engine;

namespace Peltatro.Microblaze.Simulator.Components.GenericRam
{
	/// <summary>
	/// Byte-array RAM mapped from LowAddress; all accessors index content with address minus
	/// LowAddress and do no range check.
	/// </summary>
	public class GenericRam : OpbPeripheral
	{
		private const uint BYTE_MASK = 0x0FF;

    private byte[] content;

    #region IPeripheral members
    /// <summary>
    /// Initialize the ram with zeros.
    /// </summary>
    /// <param name="simulator">Microblaze simulator object</param>
    public override void  Initialize(Peltatro.Microblaze.Simulator.Engine.Simulator simulator)
    {
      //allocate the memory
      content = new byte[HighAddress - LowAddress];           
    }
    #endregion


    /// <summary>
    /// The content of the Ram is managed in a byte array. 
    /// we need to properly arrange the bits in big endian or little endian order 
    /// with respect to byte array.
    /// </summary>    

    public override void WriteWord(uint address, uint value)
    {   		
      //get the relative address with lower 16 bits.
			uint relativeAddress = (address - LowAddress);

			//as the ram controller does not support the word addressing
			//we need to partition it into four bytes and write consecutively
			//MSB first DATA[31:24] for address x4
			content[relativeAddress + 0]  = (byte)((value >> 24) & BYTE_MASK);

			//DATA[23:16] For address x+1
			content[relativeAddress + 1]  = (byte)((value >> 16) & BYTE_MASK);

			//Data[15:8] For address[x+2]
			content[relativeAddress + 2]  = (byte)((value >> 8) & BYTE_MASK);

			//Data[7:0] for address[x+3] [lest significant byte written last]
			content[relativeAddress + 3]  = (byte)((value >> 0) & BYTE_MASK);
    }

		public override uint ReadWord(uint address)
		{
      //get the relative address with lower 16 bits.
			uint relativeAddress = (address - LowAddress);
						
			//our content in this array is stored in increasing order of memory address
			//need to piece them together one by one in big endian order
			return (uint)content[relativeAddress]	<<24 | 
									(uint)content[relativeAddress+1]<<16 |
									(uint)content[relativeAddress+2]<<8	|
															content[relativeAddress+3];
		}

		public override ushort ReadHalfWord(uint address)
		{
      //get the relative address with lower 16 bits.
      uint relativeAddress = (address - LowAddress);
			
			// Big-endian, like WriteHalfWord: the high byte is at the lower address.
			return (ushort) (content[relativeAddress] <<8 | content[relativeAddress+1]);
		}

		public override void WriteHalfWord(uint address, ushort value)
		{
      //get the relative address with lower 16 bits.
      uint relativeAddress = (address - LowAddress);

      //store the upper byte/HW
			content[relativeAddress]	 = (byte)((value >> 8) & BYTE_MASK);
			// The high byte goes at the lower address, which is big-endian.
			content[relativeAddress+1]= (byte)( value       &BYTE_MASK);
		}

		public override byte ReadByte(uint address)
		{
      uint relativeAddress = (address - LowAddress);

			return content[relativeAddress];
		}

		public override void WriteByte(uint address, byte value)
		{
      // This check only writes an empty console line and does not affect the stored value.
      if (address == 0x1FFF)
        Console.WriteLine();

			//get the relative address with lower 16 bits.
			uint relativeAddress = (address - LowAddress);

			content[relativeAddress]  = value;
		}
	}
}
