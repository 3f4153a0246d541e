/*
 * Conversion traits given as distinct bit values, so several can be OR-ed together; None is zero.
 */
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl.Types
{
    public enum ConversionProperties
    {
        None = 0,
        CanChangeWidth = 2,
        WidthLost = 4,
        WidthRequired = 8,
        Implicit = 16
    }
}
