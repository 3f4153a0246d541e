/*
 * Parses one sfg block of a datapath, made of the sfg keyword, a name and a braced body, into a
 * SignalFlowGraph owned by dp, and registers it under its name. The body is handed to
 * ParseSfgInternals, which adds the local declaration and the expressions to the same object.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseSfgElement
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Sfg);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseSfgElement'", ConsoleColor.Red);

            // Sfg Identifier LeftBrace SfgInternals RightBrace
            Set<Token> SetFL = new Set<Token>(Token.Identifier, Token.LeftBrace, Token.RightBrace);
            SetFL = SetFL.Union(ParseSfgInternals.First);

            // The start position is taken at the sfg keyword, before it is accepted.
            Position startPosition = t.CurrentPosition;
            t.Accept(Token.Sfg, follow.Union(SetFL));

            // idendifier
            String sfgName = null;
            if (t.CurrentToken == Token.Identifier)
            {
                // sfgName stays null when the name is missing, so the graph is parsed but never
                // stored.
                sfgName = t.CurrentString;
            }
            SetFL.Remove(Token.Identifier);
            t.Accept(Token.Identifier, follow.Union(SetFL));


            SetFL.Remove(Token.LeftBrace);
            t.Accept(Token.LeftBrace, follow.Union(SetFL));

            // The graph is created after the left brace, with a null end position that is set once
            // the body has been parsed.
            SignalFlowGraph sfg = new SignalFlowGraph(dp, sfgName, startPosition, null);

            SetFL.Remove(ParseSfgInternals.First);
            ParseSfgInternals.Parse(
                follow.Union(SetFL),
                t, sfg);

            // Read before the closing brace is accepted, so the end position is that brace's end.
            sfg.EndPosition = t.CurrentEndPosition;

            SetFL.Remove(Token.RightBrace);
            t.Accept(Token.RightBrace, follow.Union(SetFL));

            if (sfgName != null)
            {
                // A second sfg with the same name in one datapath is reported against the first,
                // which is kept; the new graph is dropped.
                if (dp.SignalFlowGraphs.ContainsKey(sfgName))
                {
                    t.Errors.Add(new DuplicateSignalFlowGraphNameParseError(
                        sfg,
                        dp.SignalFlowGraphs[sfgName],
                        dp));
                }
                else
                {
                    dp.SignalFlowGraphs.Add(sfgName, sfg);
                }
            }

            ParserDebug.WriteLine("Leaving 'ParseSfgElement'", ConsoleColor.Yellow);
        }
    }
}
