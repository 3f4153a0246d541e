/*
 * VHDL character type, created with the array type's undefined-width marker.
 */
using System;

namespace Peltatro.Badger.Vhdl.Types
{
    public class Character : Type
    {
        public Character() : base(Types.Character, ArrayType.UNDEFINED_WIDTH) { }
    }
}
