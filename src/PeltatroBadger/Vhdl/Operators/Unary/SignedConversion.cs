/*
 * Renders a conversion to signed from a source type chosen at construction, listing
 * std_logic_vector and std_logic as accepted child types. A vector is cast directly, e.g.
 * signed(x), while a single bit is first widened with logic_sign_ext to the stored width, e.g.
 * width 8 gives signed(logic_sign_ext(x,8)).
 */
using System;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
    public class SignedConversion : ConversionBase
    {
        private static UnaryTypeMap[] typeMaps = 
        { 
            new UnaryTypeMap(Types.Types.StdLogicVector, Types.Types.Signed),
            new UnaryTypeMap(Types.Types.StdLogic, Types.Types.Signed)
        };

        public override UnaryTypeMap[] TypeMap
        {
            get { return typeMaps; }
        }

        public SignedConversion(int width, Type from) : base(width, from) { }

        public override string ToString(string expression)
        {
            String msg;

            // Rendering depends only on the constructor's source type, not on the operand text.
            if (From == Types.Types.StdLogicVector)
            {
                return String.Format("signed({0})", expression);
            }
            else if (From == Types.Types.StdLogic)
            {
                return String.Format("signed(logic_sign_ext({0},{1}))", expression, Width);
            }
            else
            {
                // Any other source type throws VhdlModelException naming the runtime class of the
                // source type object.
                msg = String.Format("Unsupported source type for conversion ({0})", From.GetType().ToString());
                throw new VhdlModelException(msg);
            }
        }
    }
}
