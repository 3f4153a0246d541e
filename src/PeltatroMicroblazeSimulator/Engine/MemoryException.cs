using System;

namespace Peltatro.Microblaze.Simulator.Engine {
    /// <summary>
    /// Thrown by MemorySpace when a program is loaded where no segment can hold it, when segments
    /// overlap, or when an address that no segment covers is read or written.
    /// </summary>
    public class MemoryException : Exception {
        #region ErrorType
        public enum ErrorType {
            LoadError,
            AddressOverlap,
            ReadError,
            WriteError
        }
        #endregion
        #region PublicConstructors
        public MemoryException(ErrorType type)
            : base(string.Format("Memory {0}", type)) {
        }

        public MemoryException(ErrorType type, uint address)
            : base(string.Format("Memory {0} at address 0x{1,8:X8}", type, address)) {
        }
        #endregion
    }
}
