/*
 * Unary operator whose only type map takes Character to Character and which renders its operand
 * unchanged, so character values pass through unary type resolution with no conversion call.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
    public class CharacterConversion : UnaryFunction
    {
        public override UnaryTypeMap[] TypeMap
        {
            get { return typeMaps; }
        }

        private static UnaryTypeMap[] typeMaps = new UnaryTypeMap[]
        { new UnaryTypeMap(Types.Types.Character, Types.Types.Character) };

        public CharacterConversion() { }

        public override string ToString(string expression)
        {
            return String.Format("{0}", expression);
        }
    }
}
