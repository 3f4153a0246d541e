/*
 * Read-only memory IP block: its parameters give a word length, a word count and a binary file,
 * and once those are known the file is read into a list of words. On each Run where the rd input
 * is 1, the word at the address input is copied to the odata output. An address past the end
 * throws IpBlockIndexOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
    [IpBlock("rom")]
    public class RomBlock : AbstractIpBlock
    {
        private int wordLength;

        private int size;
        private string filename;
        private List<Integer> content = new List<Integer>(); // the contents of the rom

        /// <summary>
        /// Number of leading bytes of the file skipped before the first word.
        /// </summary>
        private int startbyte = 4;
        

        public RomBlock(string name) : base(name)
        {

        }

        public override bool CannotSleepTest()
        {
            return false;
        }

        /// <summary>
        /// Each parameter has the form name=value and is split at the first '='. Without an '=',
        /// the Substring call throws, and an unknown name throws InvalidOperationException.
        /// </summary>
        public override void SetParameter(string parameter)
        {
            var paramName = parameter.Substring(0, parameter.IndexOf('='));
            var paramValue = parameter.Substring(parameter.IndexOf('=') + 1);
            paramName = paramName.Trim();
            paramValue = paramValue.Trim();
            switch (paramName)
            {
                case "wl": wordLength = int.Parse(paramValue); Console.WriteLine("rom: set wl {0}", paramValue); break;
                case "size": size = int.Parse(paramValue); Console.WriteLine("rom: set size {0}", paramValue); break;
                case "file": filename = paramValue.Trim(); Console.WriteLine("rom: set file {0}", filename); break;
                case "startbyte": startbyte = int.Parse(paramValue); Console.WriteLine("rom: set startbyte {0}", startbyte); break;
                default: throw new InvalidOperationException("invalid parameter '" + paramName + "'");
            }

            // The ROM loads once wl, size and file are set, and loads again if a later startbyte
            // (default 4) moves the data, so parameter order does not matter.
            if (wordLength != 0 && size != 0 && filename != null)
            {
                InitializeRom();
            }
        }

        private void InitializeRom()
        {
            // Each word takes whole bytes: with wl 12, size 4 and startbyte 4, bytesPerWord is 2
            // and byteCount is 2 * 4 + 4 = 12.
            var byteCount = ((wordLength + 7) / 8) * size + startbyte ;
            var initcontent = new byte[byteCount];

            FileStream fsFileStream = null;
            try
            {
                fsFileStream = File.OpenRead(filename);
            }
            catch (FileNotFoundException ex)
            {
                throw new IpBlockFileNotFoundException(ex, this);
            }
            // Clearing here keeps a reload, such as after a new startbyte, from appending a second
            // copy of the words.
            content.Clear();
            // Bytes this single Read does not fill stay zero in initcontent, so a short file
            // yields zero words at the end.
            fsFileStream.Read(initcontent, 0, byteCount);

            // not closing the file stream breaks the simulator editor.
            fsFileStream.Close();

            int bytesPerWord = (wordLength + 7) / 8;
            for (int i = startbyte; i < byteCount; /* empty */)
            {
                long aggregate = 0; // use a long as a maximum size aggregator, before packing it inside an Integer of 'wordLength' bits.

                // fill in aggregate, starting at the most significant byte
                for (int n = bytesPerWord, j = 7; n > 0 && i < byteCount; n--, j--)
                {
                    long part = ((long)initcontent[i++]) << (8 * j);
                    aggregate |= part;
                }

                // Bytes sit at the top of the long, so shifting right by 64 - wl keeps the top wl
                // bits. With wl 12 and bytes 0x12 0x34, aggregate is 0x1234 << 48, and the shift
                // by 52 gives 0x123.
                aggregate >>= (64 - wordLength);
                var newword = new Integer(wordLength, aggregate, false);

                content.Add(newword);
            }
        }

        public override bool CheckTerminal(int n, string terminal, IoDirection direction)
        {
            switch (n)
            {
                case 0: return direction == IoDirection.Input && terminal == "address";
                case 1: return direction == IoDirection.Input && terminal == "rd";
                case 2: return direction == IoDirection.Output && terminal == "odata";
                case 3: return direction == IoDirection.Output && terminal == "startbyte";
            }

            return false;
        }

        public override void Run()
        {
            var read = ioValues[1];

            if (read.ToInt() == 1)
            {
                var address = ioValues[0];
                // The address is read unsigned, so it is never below zero.
                if ((ulong)address.ToUInt() >= (ulong)content.Count)
                {
                    throw new IpBlockIndexOutOfRangeException(String.Format("Error: Address value for rom ip block out-of-range - {0} > {1}", ioValues[0], (content.Count - 1)));
                }
                var data = ioValues[2];

                // The index is the same address checked above, now read with ToInt.
                data.ValueCopy(content[ioValues[0].ToInt()]);
            }
        }
    }
}
