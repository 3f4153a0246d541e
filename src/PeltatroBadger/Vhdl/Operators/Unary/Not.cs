using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
    /// <summary>
    /// Logical not; each operand type yields the same type (std_logic_arith has no "not" on
    /// signed or unsigned, so those are not listed).
    /// </summary>
    public class Not : UnaryFunction
    {
        private static UnaryTypeMap[] typeMaps = new UnaryTypeMap[]
        {   new UnaryTypeMap(Types.Types.StdLogicVector, Types.Types.StdLogicVector),
            new UnaryTypeMap(Types.Types.StdLogic, Types.Types.StdLogic),
            new UnaryTypeMap(Types.Types.Boolean, Types.Types.Boolean) };

        public override UnaryTypeMap[] TypeMap
        {
            get { return typeMaps; }
        }

        public override string ToString(string expression)
        {
            return String.Format("not ({0})", expression);
        }
    }
}
