using System;
using System.Collections.Generic;


namespace Peltatro.Microblaze.Simulator.Engine {
    /// <summary>
    /// Is a collection of IMemorySegment objects that constitute the memory space for the core
    /// 
    /// Offers methods to address the right segments and copy data on the right addresses to load the program
    /// </summary>
    public class MemorySpace {
        #region PrivateFields
        private List<IMemorySegment> segments; 
        #endregion
        #region PublicConstructors
        public MemorySpace() {
            segments = new List<IMemorySegment>();
        }
        #endregion
        #region PublicMethods
        public void CleanUp() {
            foreach (IMemorySegment segment in segments) segment.CleanUp();
        }
        #endregion


        // HELPER METHOD    
        private bool addressInSegment(uint address, IMemorySegment segment) {
            return (address >= segment.LowAddress && address < segment.HighAddress);
        }

        /// <summary>
        /// The whole block must fit inside the single segment that contains its start address.
        /// Otherwise nothing is written and a LoadError is thrown.
        /// </summary>
        public void Load(byte[] bytes, uint address) {
            var segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.LoadError);
            // HighAddress is exclusive, so a block may end exactly there: for a segment 0..0x100,
            // 0x10 bytes load at 0xF0.
            if (address + bytes.Length > segment.HighAddress) throw new MemoryException(MemoryException.ErrorType.LoadError);

            for (int i = 0; i < bytes.Length; i++)
                segment.WriteByte((uint) (address + i), bytes[i]);
        }

        /// <summary>
        /// Throws if the new segment shares any address with an existing one. Both ranges exclude
        /// their HighAddress, so adjacent segments do not overlap.
        /// </summary>
        public void RegisterMemorySegment(IMemorySegment segment) {
            foreach (IMemorySegment existingSegment in segments) {
                bool overlap = segment.LowAddress < existingSegment.HighAddress && existingSegment.LowAddress < segment.HighAddress;
                if(overlap) throw new MemoryException(MemoryException.ErrorType.AddressOverlap);
            }
            segments.Add(segment);
        }
        private IMemorySegment getSegment(uint address) {
            foreach (IMemorySegment segment in segments) {
                if (addressInSegment(address, segment))
                    return segment;
            }
            return null;
        }

        // reads single byte
        public byte ReadByte(uint address) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.ReadError, address);
            return segment.ReadByte(address);
        }

        // reads half word
        public ushort ReadHalfword(uint address) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.ReadError, address);
            return segment.ReadHalfWord(address);
        }


        public uint ReadWordOrZero(uint address) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.ReadError, address);
            // The segment was already checked above, so the zero branch is never reached and this
            // method throws on unmapped addresses just like ReadWord.
            return (segment == null ? 0 : segment.ReadWord(address));
        }
               
        // reads word
        public uint ReadWord(uint address) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.ReadError, address);
            return segment.ReadWord(address);
            
        }

        public void WriteHalfword(uint address, ushort halfword) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.WriteError, address);
            segment.WriteHalfWord(address, halfword);
        }

        public void WriteWord(uint address, uint word) {
            IMemorySegment segment = getSegment(address);
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.WriteError, address);
            segment.WriteWord(address, word);
        }
        /// <summary>
        /// Every access resolves only the segment of the start address. Multi-byte accesses that
        /// cross into another segment rely on the segment's own handling.
        /// </summary>
        public void WriteByte(uint address, byte b) {
            IMemorySegment segment = getSegment(address);
            if (address == 8191) {
                Console.WriteLine();
            }
            if (segment == null) throw new MemoryException(MemoryException.ErrorType.WriteError, address);
            segment.WriteByte(address, b);
        }

    }
}
