/*
 * Parses a parenthesized name list, '(' list ')', and returns the names from the list parser,
 * discarding the positions it collects. While inside the parentheses, the recovery set adds the
 * closing parenthesis and the list's FIRST tokens to the caller's follow set, so recovery stops at
 * a token this rule can still use.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// Parse a sequence of composite types, through recursion
    /// </summary>
    public static class ParseCompositeSequenceElement
    {
        public static readonly Set<Token> First = new Set<Token>(Token.LeftParenthesis);

        public static List<string> Parse(Set<Token> follow, Tokenizer t)
        {
            ParserDebug.WriteLine("Entering 'ParseCompositeSequenceElement'",
                                  ConsoleColor.Red);
            // {'('} + ParseList.First + FOLLOW
            Set<Token> local = new Set<Token>(Token.RightParenthesis);
            local = local.Union(ParseList.First);
            t.Accept(Token.LeftParenthesis, follow.Union(local));
            // call function
            List<CompoundPosition> positions = new List<CompoundPosition>();
            List<string> result = ParseList.Parse(follow.Union(local), t,ref positions);
            // The closing parenthesis is accepted against the caller's follow set alone, because
            // nothing of this rule remains after it.
            t.Accept(Token.RightParenthesis, follow);
            ParserDebug.WriteLine("Leaving 'ParseCompositeSequenceElement'",
                                  ConsoleColor.Yellow);
            return result;
        }

    }
}
