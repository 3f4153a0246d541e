using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
    public class Sub : UnaryFunction
    {
        public override UnaryTypeMap[] TypeMap
        {
            get { return typeMaps; }
        }

        /// <summary>
        /// Each entry maps the child type it accepts to a result type: std_logic_arith negates a
        /// signed operand only, into signed or std_logic_vector.
        /// </summary>
        private static UnaryTypeMap[] typeMaps = new UnaryTypeMap[] 
        {   new UnaryTypeMap(Types.Types.Signed, Types.Types.Signed), 
            new UnaryTypeMap(Types.Types.Signed, Types.Types.StdLogicVector) };

        public Sub() { }


        /// <summary>
        /// Prefix minus with no parentheses, so the child string must already be bracketed if it
        /// needs to be.
        /// </summary>
        public override string ToString(string child)
        {
            return String.Format("-{0}", child);
        }
    }
}
