/*
 * Defines an exception type whose two constructors pass directly to the base Exception.
 */
using System;

namespace Peltatro.Math
{
    public class WidthMismatchException : Exception
    {
        public WidthMismatchException()
            : base()
        { }

        public WidthMismatchException(string message)
            : base(message)
        { }
    }
}
