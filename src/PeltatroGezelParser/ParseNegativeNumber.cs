using Peltatro.Gezel.Model;
using Peltatro.Gezel.Parser;
using Peltatro.Math;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// Parses a minus sign followed by a number into an Integer sized by the declared type.
    /// </summary>
    public static class ParseNegativeNumber
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Sub);

        public static Integer Parse(Set<Token> follow, Tokenizer t, SignalTypeInfo type)
        {
            Integer result = new Integer(type.Width, type.Signed);

            Set<Token> SetFL = new Set<Token>(Token.Number);

            t.Accept(Token.Sub, follow.Union(SetFL));
            if (t.CurrentToken == Token.Number)
            {
                // The sign is joined to the decimal digits so Assign parses the whole negative
                // value, for example "-" and "5" or "0x5" give "-5".
                result.Assign("-" + new Integer(t.CurrentString).ToDecimalString());
            }
            t.Accept(Token.Number, follow.Union(SetFL));

            return result;
        }
    }
}
