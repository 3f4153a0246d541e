/*
 * Simulates a memory of 32-bit words as an IP block, loaded from a binary file that holds two data
 * blocks. It also has a console port at one special address and a separate byte-fetch port.
 * SetParameter records size, file, sp, lv and cpp, and the first Run after size and file are set
 * calls initialize. initialize reads the file through getBlock and lays the two blocks out through
 * InitializeSection. Each Run then handles, in this order, a word read when rd is 1, a word write
 * when wr is 1 and a byte fetch when fetch is 1, all using the pin values that the base Evaluate
 * copied into ioValues.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
    [IpBlock("ijvm")]
    public class IjvmBlock : AbstractIpBlock
    {
        /// <summary>
        /// Indexes into ioValues, which the base class fills in the order terminals are added;
        /// CheckTerminal expects address, wr, rd, idata, bytes, fetch, odata, byteval in that order
        /// and a mismatch only produces a warning.
        /// </summary>
        private const int PinAddress = 0;
        private const int PinWr = 1;
        private const int PinRd = 2;
        private const int PinIData = 3;
        private const int PinOdata = 6;
        private const int PinBytes = 4;
        private const int PinFetch = 5;
        private const int PinByteval = 7;

        /// <summary>
        /// Memory size in words; initialize pads up to it but never drops loaded words, so a size
        /// below the loaded data leaves memory as long as the data.
        /// </summary>
        private int size;
        private int sp;
        private int lv;
        /// <summary>
        /// Word index of the second file block; initialize places that block at byte 4 * cpp
        /// instead of its own start, and an unset cpp stays 0.
        /// </summary>
        private int cpp;
        private string filename;

        /// <summary>
        /// Memory words; stays empty until initialize runs, and Run treats an empty list as loading
        /// still pending.
        /// </summary>
        private List<Integer> content = new List<Integer>();

        private bool sizeSet = false;
        private bool fileSet = false;
        private bool spSet = false;
        private bool lvSet = false;
        private bool cppSet = false;
        
        public IjvmBlock(string name) : base(name) { }

        public override void SetParameter(string parameter)
        {
            // A parameter has the form name=value and is split at the first '='; one without '='
            // makes Substring throw ArgumentOutOfRangeException.
            string t_name = parameter.Substring(0, parameter.IndexOf('='));
            string t_value_string = parameter.Substring(parameter.IndexOf('=') + 1);
            t_name = t_name.Trim();
            t_value_string = t_value_string.Trim();

            switch (t_name)
            {
                case "size":
                    // Numeric values are read as a 32-bit unsigned Integer and then converted to
                    // int.
                    this.size = new Integer(32, t_value_string, false).ToInt();
                    this.sizeSet = true;
                    break;
                case "file":
                    this.filename = t_value_string;
                    this.fileSet = true;
                    break;
                case "sp":
                    this.sp = new Integer(32, t_value_string, false).ToInt();
                    this.spSet = true;
                    break;
                case "lv":
                    this.lv = new Integer(32, t_value_string, false).ToInt();
                    this.lvSet = true;
                    break;
                case "cpp":
                    this.cpp = new Integer(32, t_value_string, false).ToInt();
                    this.cppSet = true;
                    break;

                default:
                    // Any other parameter name is rejected.
                    throw new System.InvalidOperationException(
                        "invalid parameter '" + t_name + "'");
            }

            // Loading waits for the first Run, when all parameters (cpp too) are known.
        }

        /// <summary>
        /// Accepts terminal n only when it has the direction and name that the pin constants assign
        /// to index n; any other index fails.
        /// </summary>
        public override bool CheckTerminal(int n, string tname, IoDirection dir)
        {
            switch (n)
            {
                case PinAddress: return (dir == IoDirection.Input) && (tname == "address");
                case PinWr: return (dir == IoDirection.Input) && (tname == "wr");
                case PinRd: return (dir == IoDirection.Input) && (tname == "rd");
                case PinIData: return (dir == IoDirection.Input) && (tname == "idata");
                case PinOdata: return (dir == IoDirection.Output) && (tname == "odata");
                case PinBytes: return (dir == IoDirection.Input) && (tname == "bytes");
                case PinFetch: return (dir == IoDirection.Input) && (tname == "fetch");
                case PinByteval: return (dir == IoDirection.Output) && (tname == "byteval");
                default: return false;
            }
        }

        public override void Run()
        {
            // Memory is loaded once, at the first Run, when the size and the file name are known.
            if (this.content.Count == 0 && this.sizeSet && this.fileSet)
            {
                this.initialize();
            }

            // The rd read is handled before the wr write, so when both are 1 for one address,
            // odata gets the word as it was before this Run's write.
            if (ioValues[PinRd].ToUInt() == 1)
            {
                // Reading this special address takes one character from the console instead of
                // from memory. The value goes to odata.
                if (ioValues[PinAddress].ToUInt() == 0xfffffffd)
                {
                    OutputBuffer.Append("Asking for input of one character: ");
                    ioValues[PinOdata].Assign(System.Console.Read());
                }
                else if ((ulong)ioValues[PinAddress].ToUInt() >= (uint)content.Count)
                {
                    string t_exception_text = string.Format("Error: Address value for ram ip block out-of-range 0x{0:X} ({1})", ioValues[PinAddress].ToInt(), ioValues[PinAddress].ToInt());
                    throw new Peltatro.Gezel.Simulator.Reference.IpBlockIndexOutOfRangeException(t_exception_text);
                }
                else
                {
                    ioValues[PinOdata].ValueCopy(content[ioValues[PinAddress].ToInt()]);
                }
            }

            if (ioValues[PinWr].ToInt() == 1)
            {
                // A write to the special address prints the low 8 bits of idata as a character;
                // for example idata 0x141 prints 0x41.
                if (ioValues[PinAddress].ToUInt() == 0xFFFFFFFD)
                { // redirected output;
                    OutputBuffer.Append((char)(255 & ioValues[PinIData].ToInt()));
                }
                else if ((ulong)ioValues[PinAddress].ToUInt() >= (uint)content.Count)
                {
                    string t_exception_text = string.Format("Error: Address value for ram ip block out-of-range 0x{0:X} ({1})", ioValues[PinAddress].ToInt(), ioValues[PinAddress].ToInt());
                    throw new Peltatro.Gezel.Simulator.Reference.IpBlockIndexOutOfRangeException(t_exception_text);
                }
                else
                {
                    content[ioValues[PinAddress].ToInt()].ValueCopy(ioValues[PinIData]);
                }
            }

            // The byte-fetch port reads the octet at byte address bytes. Words are big-endian, so
            // byte 0 is the top octet of word 0.
            if (ioValues[PinFetch].ToInt() == 1)
            {
                // fetch octet

                if ((ulong)ioValues[PinBytes].ToUInt() / 4 >= (uint)content.Count)
                {
                    string t_exception_text = string.Format("Error: Address value for ram ip block out-of-range 0x{0:X} ({1})", ioValues[PinBytes].ToInt(), ioValues[PinBytes].ToInt());
                    throw new Peltatro.Gezel.Simulator.Reference.IpBlockIndexOutOfRangeException(t_exception_text);
                }
                else
                {
                    int t_byte = ioValues[PinBytes].ToInt();
                    // Example: bytes = 6 selects word 1 and a shift of 8 * (3 - 2) = 8, so bits 15
                    // to 8 of word 1 go to byteval.
                    ioValues[PinByteval].Assign((content[t_byte / 4].ToUInt() >> (8 * (3 - t_byte % 4))) & 0xff);
                }
            }
        }

        /// <summary>
        /// One file block: Start is a byte address, Length a byte count that getBlock rounds up to
        /// whole words, and Data holds the bytes, or null when Length is 0.
        /// </summary>
        struct IjvmDataBlock
        {
            public uint Start;
            public uint Length;
            public byte[] Data;
        }

        /// <summary>
        /// Joins four bytes with the first as most significant: 00 00 01 02 gives 0x102.
        /// </summary>
        private uint bufferToUint32(byte[] buffer, int startIndex)
        {
            return
                (((uint)buffer[startIndex + 0]) << 24) |
                (((uint)buffer[startIndex + 1]) << 16) |
                (((uint)buffer[startIndex + 2]) << 08) |
                (((uint)buffer[startIndex + 3]) << 00);
        }

        /// <summary>
        /// Reads a block header, made of a start and a length in the bytewise order of
        /// bufferToUint32, and then the data; a short header or a start that is not a multiple of 4
        /// raises FileLoadException.
        /// </summary>
        private void getBlock(FileStream stream,
            ref IjvmDataBlock block)
        {

            byte[] buffer = new byte[4];
            // read start address

            int count = stream.Read(buffer, 0, 4);
            if (count < 4)
                throw new FileLoadException("Error loading file, probably not an '.Ijvm' file", filename);
            block.Start = bufferToUint32(buffer, 0);

            // read length;
            count = stream.Read(buffer, 0, 4);
            if (count < 4)
                throw new FileLoadException("Error loading file, probably not an '.Ijvm' file", filename);
            block.Length = bufferToUint32(buffer, 0);

            if (block.Start % 4 != 0)
                throw new FileLoadException("Start address must be a multiplum of 4", filename);

            if (block.Length != 0)
            {
                int n;
                if ((block.Length % 4) != 0)
                {
                    // Rounds up to whole words: length 6 gives n = 1 * 4 + 4 = 8, and the two
                    // extra bytes stay zero because new arrays are zero-filled.
                    n = (((int)block.Length) / 4) * 4 + 4;
                }
                else
                {
                    n = ((int)block.Length);
                }

                block.Data = new byte[n];
                // Reads only the real byte count; getting fewer bytes means the file ended early,
                // and loading fails.
                count = stream.Read(block.Data, 0, (int)block.Length);
                if (count != block.Length)
                    throw new FileLoadException(
                        "Error loading file, wrong number of bytes returned",
                        filename);

                // Length now counts the padded bytes, so InitializeSection turns every byte of
                // Data into whole words.
                block.Length = (uint)n;
            }
            else
            {
                // With Length 0, InitializeSection copies no words, so the null Data is never
                // read.
                block.Data = null;
            }
        }

        /// <summary>
        /// Appends filler words until word Start/4 is next, then the block's words, and returns how
        /// many it added; first must equal the current word count. Example: first 2 and Start 20
        /// make j run from 3 to 5, adding words 2, 3 and 4, so the data starts at word 5.
        /// </summary>
        private int InitializeSection(int first, ref IjvmDataBlock block)
        {
            int i = 0;
            for (int j = first + 1; j <= block.Start / 4; j++)
            {
                this.content.Add(new Integer("0xdeadbeef"));
                i++;
            }

            for (int k = 0; k < block.Length / 4; k++)
            {
                this.content.Add(new Integer(32, bufferToUint32(block.Data, k * 4), false));
                i++;
            }

            return i;
        }

        /// <summary>
        /// Skips a 4-byte leading word, reads two blocks and orders them by start, places the
        /// second at cpp, then rejects overlap. After that it lays both blocks out and pads with
        /// filler words up to size.
        /// </summary>
        private void initialize()
        {
            this.filename = this.filename.Trim();
            FileStream t_stream = null;
            try
            {
                t_stream = System.IO.File.OpenRead(filename);
            }
            catch (FileNotFoundException fnfe)
            {
                // Only a missing file is wrapped; other errors from OpenRead pass through
                // unchanged.
                throw new IpBlockFileNotFoundException(fnfe, this);
            }

            byte[] buffer = new byte[4];
            int t_bytes_read = t_stream.Read(buffer, 0, 4);
            // A file shorter than four bytes fails here.
            if (t_bytes_read < 4)
                throw new FileLoadException("Failed to read 4 bytes from file", this.filename);

            IjvmDataBlock t_block_b1 = new IjvmDataBlock();
            IjvmDataBlock t_block_b2 = new IjvmDataBlock();

            this.getBlock(t_stream, ref t_block_b1);
            this.getBlock(t_stream, ref t_block_b2);
            t_stream.Close();

            // Puts the block with the lower start in t_block_b1.
            if (t_block_b1.Start > t_block_b2.Start)
            {
                IjvmDataBlock t_temp_bank = t_block_b1;
                t_block_b1 = t_block_b2;
                t_block_b2 = t_temp_bank;
            }

            // The second block's start from the file is replaced by 4 * cpp.
            t_block_b2.Start = (uint)(4 * cpp);

            // Example: block 1 at 0 with length 16 ends at byte 16; cpp 3 puts block 2 at byte 12,
            // so loading throws, while cpp 4 passes.
            if (t_block_b1.Start + t_block_b1.Length > t_block_b2.Start)
            {
                string t_exception_message =
                    string.Format("Inconsistent block information. Block 1 start: {0}, Block 1 length: {1}, Block 2 start: {2}, Block 2 length: {3}",
                        t_block_b1.Start,
                        t_block_b1.Length,
                        t_block_b2.Start,
                        t_block_b2.Length
                    );
                throw new FileLoadException(t_exception_message, this.filename);
            }
            // i equals content.Count here because content was empty before the first call.
            int i = this.InitializeSection(0, ref t_block_b1);
            i = this.InitializeSection(i, ref t_block_b2);
            // j is the word after block 2; for example cpp 5 and length 8 give j = (20 + 8) / 4 =
            // 7, and size 10 then adds 3 filler words.
            int j = (int)(t_block_b2.Start + t_block_b2.Length) / 4;
            for (int k = j; k < size; k++)
            {
                this.content.Add(new Integer(32, "0xdeadbeef", false));
            }
        }
    }
}
