/*
 * Wraps a long symbol id with implicit conversions to and from integer types, with -1 as NOSYMBOL.
 */
using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    public struct Symid
    {
        public static readonly Symid NOSYMBOL = -1;

        public static implicit operator long(Symid s)
        {
            return s.val;
        }

        public static implicit operator Symid(long s)
        {
            return new Symid { val = s };
        }

        public static implicit operator Symid(UInt32 s)
        {
            return new Symid {val = s};
        }

        /// <summary>
        /// The casts to uint and int truncate without checks in the default unchecked context, so
        /// NOSYMBOL becomes 4294967295 as a uint and stays -1 as an int.
        /// </summary>
        public static implicit operator UInt32(Symid s)
        {
            return (UInt32)s.val;
        }

        public static implicit operator int(Symid s)
        {
            return (int)s.val;
        }

        public override string ToString()
        {
            return "" + val;
        }

        public long val;
    }
}
