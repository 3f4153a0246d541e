using System;
using System.Text;
using System.ComponentModel;

namespace Peltatro.Microblaze.Simulator.Engine
{
    /// <summary>
    /// Base for every decoded instruction: holds the raw word and its address, extracts the
    /// register and immediate fields, and leaves execution and cycle cost to subclasses.
    /// </summary>
    public abstract class Instruction
    {
        /// <summary>
        /// The actual 32-bit instruction value as it occurs in the binary
        /// </summary>
        private uint value;

        /// <summary>
        /// The 32-bit address that the instruction resides on
        /// </summary>
        private uint address;

        /// <summary>
        /// The symbol associated with the instruction's address
        /// </summary>
        private string symbol;

        public string Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        /// <summary>
        /// Returns the 32-bit value of the instruction as it occurs in the binary
        /// </summary>
        [Browsable(false)]
        public uint Value
        {
            get { return value; }
        }

        /// <summary>
        /// The 32-bit address that the instruction resides on
        /// </summary>
        [Browsable(false)]
        public uint Address
        {
            get { return address; }
        }

        public string HexAddress
        {
            // Always eight upper-case hex digits with a 0x prefix, e.g. address 0x400 gives
            // "0x00000400".
            get { return string.Format("0x{0,8:X8}", (address)); }
        }

        /// <summary>
        /// The 6 most-significant bits of the instruction identify the operation to be performed by the instruction
        /// </summary>
        [Browsable(false)]
        public uint Opcode
        {
            // The shift leaves only the top six bits, so the result is always in 0..63 with no
            // mask needed.
            get { return (value >> 26); }
        }

        /// <summary>
        /// The 5-bit destination register
        /// </summary>
        [Browsable(false)]
        public uint DestinationRegister
        {
            get { return (value >> 21) & 0x1F; }
        }

        /// <summary>
        /// The 5-bit source register A
        /// </summary>
        [Browsable(false)]
        public uint SourceRegisterA
        {
            get { return (value >> 16) & 0x1F; }
        }

        /// <summary>
        /// The 5-bit source register B
        /// </summary>
        [Browsable(false)]
        public uint SourceRegisterB
        {
            get { return (value >> 11) & 0x1F; }
        }

        /// <summary>
        /// The 16-bit immediate value
        /// </summary>
        [Browsable(false)]
        public int ImmediateValue
        {
            // Shifting left then arithmetically right sign-extends the low 16 bits, e.g. 0xFFFC
            // gives -4 and 0x0004 gives 4.
            get { return (((int)value & 0xFFFF) << 16) >> 16; }
        }

        /// <summary>
        /// Return the disassembled form of the instruction
        /// </summary>
        [Browsable(true)]
        public string Mnemonic
        {
            get { return ToString(); }
        }

        public Instruction(uint address, uint value)
        {
            this.address = address;
            this.value = value;
        }

        protected uint GetImmediateValue(Core core)
        {
            // When a preceding imm has set the core's prefix, the 16-bit field becomes the low
            // half of a 32-bit value; otherwise the sign-extended 16-bit value is used.
            return (core.ImmediateValueSet) ? Get32ImmediateValue(core) : (uint)ImmediateValue;
        }

        protected uint Get32ImmediateValue(Core core)
        {
            // The mask keeps the sign extension of ImmediateValue from spilling into the upper
            // half, e.g. prefix 0x1234 and field 0xFFFC give 0x1234FFFC.
            return (uint)((core.ImmediateValue << 16) | (ImmediateValue & 0xFFFF));
        }

        public abstract void Execute(Core core);

        /// <summary>
        /// Groups the bits as 6-5-5-5-11 separated by spaces; the loops share i, so each loop
        /// starts where the previous one stopped.
        /// </summary>
        public string GetAsBinaryString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            int i = 31;

            // append bits for opcode
            for (; i > 25; i--)
            {
                stringBuilder.Append((value >> i) & 0x1);
            }

            stringBuilder.Append(" ");

            // append bits for destination register
            for (; i > 20; i--)
            {
                stringBuilder.Append((value >> i) & 0x1);
            }

            stringBuilder.Append(" ");

            // append bits for source register A
            for (; i > 15; i--)
            {
                stringBuilder.Append((value >> i) & 0x1);
            }

            stringBuilder.Append(" ");

            // append bits for source register B
            for (; i > 10; i--)
            {
                stringBuilder.Append((value >> i) & 0x1);
            }

            stringBuilder.Append(" ");

            // append bits for the immediate value
            for (; i >= 0; i--)
            {
                stringBuilder.Append((value >> i) & 0x1);
            }

            return stringBuilder.ToString();
        }

        public void WriteToConsoleAsBinary()
        {
            System.Console.WriteLine(GetAsBinaryString());
        }

        protected enum BranchInstructionCycleCountStatus
        {
            Undetermined,

            /// <summary>
            /// Conditional branch was taken
            /// </summary>
            BranchTaken,

            /// <summary>
            /// Conditional branch was not taken
            /// </summary>
            BranchNotTaken
        };
        /// <summary>
        /// Cycle cost of the last execution; branch subclasses may return a different value
        /// depending on whether the branch was taken. Not shown in the disassembly grid, where
        /// it means nothing before execution and ErrorInstruction throws for it.
        /// </summary>
        [Browsable(false)]
        public abstract int CycleCount
        {
            get;
        }
    }
}
