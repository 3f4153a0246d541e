/*
 * Parses a comma-separated list of identifiers and returns the names in order, appending one
 * start/end position per name to the caller's position list.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseList
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Identifier);

        /// <summary>
        /// position is appended to, not replaced, so its entries line up with the returned names
        /// only when the caller passes an empty list, as the callers in these files do.
        /// </summary>
        public static List<String> Parse(Set<Token> follow, Tokenizer t, ref List<CompoundPosition> position)
        {
            ParserDebug.WriteLine("Entering 'ParseList'", ConsoleColor.Red);

            List<String> idList = new List<String>();

            Set<Token> SetL = new Set<Token>(Token.Identifier, Token.Comma);
            bool hasStopped = false;

            do
            {
                // A missing identifier adds neither a name nor a position, but the Accept below
                // still reports it.
                if (t.CurrentToken == Token.Identifier)
                {
                    idList.Add(t.CurrentString);
                    position.Add(new CompoundPosition(t.CurrentStartPosition, t.CurrentEndPosition));
                }
                t.Accept(Token.Identifier, follow.Union(SetL));
                t.Check(follow.Union(SetL));

                // Only a comma continues the list, and any other token is left for the caller: "a,
                // b :" gives [a, b] and stops at the colon.
                if (t.CurrentToken == Token.Comma)
                    t.Accept(Token.Comma, follow.Union(SetL));
                else
                    hasStopped = true;
            } while (!hasStopped);

            ParserDebug.WriteLine("Leaving 'ParseList'", ConsoleColor.Yellow);

            return idList;
        }
    }
}
