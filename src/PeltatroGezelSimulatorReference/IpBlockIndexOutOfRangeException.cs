/*
 * Raised by IP blocks, such as the ROM, when an address falls outside their contents.
 */
using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    public class IpBlockIndexOutOfRangeException : Exception
    {
        public IpBlockIndexOutOfRangeException(string message) : base(message)
        {
        }
    }
}
