/*
 * Ways the elements of an aggregate expression can be associated with their positions.
 */
using System;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public enum AggregateAssociations
    {
        Positional,
        Named,
        SetAll,
        Range,
    }
}
