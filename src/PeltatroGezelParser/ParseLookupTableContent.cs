/*
 * Parses a braced, comma-separated table of numbers for a lookup declaration and returns them as
 * Integers sized to the table's signal type. Positive entries are built here. Entries that start
 * with a minus sign are handed to ParseNegativeNumber with the same type.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Parser
{
    public static class ParseLookupTableContent
    {
        public static readonly Set<Token> First = new Set<Token>(Token.LeftBrace);

        public static Integer[] Parse(Set<Token> follow, Tokenizer t, SignalTypeInfo type)
        {
            ParserDebug.WriteLine("Entering 'ParseLookupTableContent'", ConsoleColor.Red);

            // LeftBrace ( ( (ListOfIdentifiers | Number | NegativeNumber) Comma )* RightBrace
            List<Integer> integers = new List<Integer>();

            // Recovery set: the entry tokens, the comma and the closing brace, plus the minus sign
            // through ParseNegativeNumber.First.
            Set<Token> SetFL = new Set<Token>(Token.Identifier, Token.Comma, Token.Number, Token.RightBrace);
            SetFL = SetFL.Union(ParseNegativeNumber.First);

            t.Accept(Token.LeftBrace, follow.Union(SetFL));

            bool hasStopped = false;
            do
            {
                // Every entry is sized by the table type.
                if (t.CurrentToken == Token.Sub)
                {
                    integers.Add(ParseNegativeNumber.Parse(
                        follow,
                        t,
                        type));
                }
                else if (t.CurrentToken == Token.Number)
                {
                    // The literal is read as a plain Integer, turned into decimal text and read
                    // again at the table's width and signedness; for example, with an 8-bit type,
                    // "12" becomes an 8-bit Integer of value 12.
                    if (t.CurrentToken == Token.Number)
                        integers.Add(new Integer(type.Width, new Integer(t.CurrentString).ToDecimalString(), type.Signed));

                    t.Accept(Token.Number, follow.Union(SetFL));
                    // Check after each number lets recovery stop at a comma, the closing brace or
                    // a follow token before the separator test.
                    t.Check(follow.Union(SetFL));
                }
                else
                {
                    // An entry that is neither a number nor a minus adds nothing to the table, and
                    // the loop still tests for a comma.
                    t.Errors.Add(new UnexpectedTokenParseError(
                            t.CurrentPosition,
                            t.CurrentToken,
                            follow.Union(SetFL)));
                }

                // Only a comma keeps reading entries, so {1, -2, 3} gives three values and the
                // loop ends at the closing brace.
                if (t.CurrentToken == Token.Comma)
                    t.Accept(Token.Comma, follow.Union(SetFL));
                else
                    hasStopped = true;
            } while (!hasStopped);

            t.Accept(Token.RightBrace, follow);

            ParserDebug.WriteLine("Leaving 'ParseLookupTableContent'", ConsoleColor.Yellow);

            return integers.ToArray();
        }
    }
}
