/*
 * Base for memory-mapped peripherals. It holds a settable address window, and by default every
 * read returns 0 and every write has no effect, so a subclass overrides only the widths it handles
 * and must supply Initialize.
 */
using Peltatro.Microblaze.Simulator.Engine;

namespace Peltatro.Microblaze.Simulator.Components
{
    public abstract class OpbPeripheral : IMemorySegment
    {
        private uint lowAddress;
        private uint highAddress;

        public OpbPeripheral()
        {
        }

        #region IMemorySegment Members

        public uint LowAddress
        {
            get { return lowAddress; }
            set { lowAddress = value; }
        }

        /// <summary>
        /// GezelOpbSlave stores one past the last byte of its window here.
        /// </summary>
        public uint HighAddress
        {
            get { return highAddress; }
            set { highAddress = value; }
        }

        public abstract void Initialize(Engine.Simulator simulator);

        public virtual void CleanUp()
        {
        }

        /// <summary>
        /// A width a subclass does not override reads as 0 rather than failing.
        /// </summary>
        public virtual uint ReadWord(uint address)
        {
            return 0;
        }

        public virtual ushort ReadHalfWord(uint address)
        {
            return 0;
        }

        public virtual byte ReadByte(uint address)
        {
            return 0;
        }

        public virtual void WriteWord(uint address, uint word)
        {
        }

        public virtual void WriteHalfWord(uint address, ushort halfWord)
        {
        }

        public virtual void WriteByte(uint address, byte b)
        {
        }
        #endregion
    }
}
