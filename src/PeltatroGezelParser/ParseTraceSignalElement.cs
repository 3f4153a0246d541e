/*
 * Parses a trace directive inside a datapath body: a parenthesised expression and string, followed
 * by a semicolon. It adds a SignalTrace to dp.Tracers. The expression comes from
 * ParseIorExpression and the string becomes the trace's name; when the string is missing, nothing
 * is added.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseTraceSignalElement
    {

        public static readonly Set<Token> First = new Set<Token>(Token.TraceDirective);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseTraceSignalElement'", ConsoleColor.Red);

            // trace LeftParenthesis IorExpression Comma String RightParenthesis

            Set<Token> SetFL = new Set<Token>(Token.LeftParenthesis, Token.Comma,
                Token.Str, Token.RightParenthesis, Token.Semicolon);

            // The recovery set covers every later token of the directive, and each is removed once
            // passed; for example, after the comma only the string, the right parenthesis and the
            // semicolon remain.
            SetFL = SetFL.Union(ParseIorExpression.First); 

            Position startPosition = null;

            startPosition = t.CurrentPosition;
            t.Accept(Token.TraceDirective, follow.Union(SetFL));
            SetFL.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(SetFL));

            SetFL.Remove(ParseIorExpression.First);
            Expression expr = ParseIorExpression.Parse(
                follow.Union(SetFL),
                t);

            SetFL.Remove(Token.Comma);
            t.Accept(Token.Comma, follow.Union(SetFL));

            String name = null;
            // name is taken only from a Str token, so a missing string leaves it null and the
            // trace is dropped after the rest is parsed.
            if (t.CurrentToken == Token.Str)
            {
                name = t.CurrentString;
            }
            SetFL.Remove(Token.Str);
            t.Accept(Token.Str, follow.Union(SetFL));

            SetFL.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(SetFL));

            // Read before the semicolon is accepted, so the end position marks the semicolon's
            // end.
            Position endPosition = t.CurrentEndPosition;
            t.Accept(Token.Semicolon, follow);

            if (name != null)
                dp.Tracers.Add(new SignalTrace(dp, expr, name, startPosition, endPosition));

            ParserDebug.WriteLine("Leaving 'ParseTraceSignalElement'", ConsoleColor.Yellow); ;
        }
    }
}
