/*
 * Parses a use clause inside a datapath body: the use keyword, a datapath name and a parenthesised
 * identifier list, then a semicolon. The listed names are recorded under that datapath name in
 * dp.ChildDatapathRefs.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseDatapathIncludeElement
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Use);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseDatapathIncludeElement'", ConsoleColor.Red);

            // Use Identifier LeftParenthesis ListOfIdentifiers RightParenthesis Semicolon

            Set<Token> SetFL = new Set<Token>(Token.Identifier, Token.LeftParenthesis,
                Token.RightParenthesis, Token.Semicolon);
            // The recovery set covers every later token of the clause, and each one is removed
            // once passed. For example, after the left parenthesis only the list starts, the right
            // parenthesis and the semicolon remain.
            SetFL = SetFL.Union(ParseList.First);

            // Taken at the use keyword so that a duplicate-use error points at the start of the
            // clause.
            Position startPosition = t.CurrentPosition;
            t.Accept(Token.Use, follow.Union(SetFL));

            String dpName = null;
            // dpName stays null when the name is missing, and the parsed list is then not stored.
            if (t.CurrentToken == Token.Identifier)
                dpName = t.CurrentString;
            t.Accept(Token.Identifier, follow.Union(SetFL));

            SetFL.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(SetFL));

            SetFL.Remove(ParseList.First);
            // ParseList appends one position per identifier to posList; only the names are kept
            // here.
            List<CompoundPosition> posList = new List<CompoundPosition>();
            List<String> portList = ParseList.Parse(follow.Union(SetFL), t, ref posList);

            SetFL.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(SetFL));

            // The semicolon is accepted against the caller's follow set alone, as no part of the
            // clause remains after it.
            t.Accept(Token.Semicolon, follow);

            // Without a readable datapath name the use is dropped after parsing; a second use of
            // the same name in one datapath is reported and the first kept.
            if (dpName != null && dp.ChildDatapathRefs.ContainsKey(dpName))
                t.Errors.Add(new DuplicateDefinitionParseError(ParseErrorType.DuplicateSymbolDefintion, "use of datapath '" + dpName + "' in datapath '" + dp.LocalName + "'", startPosition, null));
            else if (dpName != null)
                dp.ChildDatapathRefs.Add(dpName, portList.ToArray());

            ParserDebug.WriteLine("Leaving 'ParseDatapathIncludeElement'", ConsoleColor.Yellow);
        }
    }
}
