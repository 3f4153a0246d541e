/*
 * Parses a signal type, 'ns(width)' or 'tc(width)', into a SignalTypeInfo, where ns sets Signed to
 * false and tc sets it to true. The recovery set loses each token as it is passed, so the final
 * parenthesis is accepted against follow alone. For example, 'tc(8)' yields Signed true and Width
 * 8.
 */
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// Parser class for signal types (e.g. 'ns(3)')
    /// </summary>
    public static class ParseSignalType 
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Ns,Token.Tc);
        ///   first(SIGNAL_TYPE) = {ns, tc}
        public static SignalTypeInfo Parse(Set<Token> follow, Tokenizer t)
        {
            ParserDebug.WriteLine("Entering 'ParseSignalType'",
                                  System.ConsoleColor.Red);
             //   { ns, tc, '(', number, ')', FOLLOW }
            Set<Token> local = new Set<Token>(Token.Ns, Token.Tc, Token.LeftParenthesis,
                                            Token.Number, Token.RightParenthesis);
            SignalTypeInfo result = new SignalTypeInfo();
            t.Check(follow.Union(local));
            // { '(', number, ')', FOLLOW }
            local.Remove(Token.Ns, Token.Tc);
            // If neither keyword is present, Signed keeps the value it had when result was created
            // and parsing goes on at the parenthesis.
            if (t.CurrentToken == Token.Ns) {
                t.Accept(Token.Ns, follow.Union(local));
                result.Signed = false;
            } else if (t.CurrentToken == Token.Tc) {
                t.Accept(Token.Tc, follow.Union(local));
                result.Signed = true;
            }
            local.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(local));
            local.Remove(Token.Number);
            // Width is read before Accept moves past the number. When no number is present, Width
            // keeps the value it had when result was created.
            if (t.CurrentToken == Token.Number)
                result.Width = t.CurrentInt;

            t.Accept(Token.Number, follow.Union(local));
            local.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(local));
            ParserDebug.WriteLine("Leaving 'ParseSignalType'",
                                  System.ConsoleColor.Yellow);
            return result;
        }
    }
}
