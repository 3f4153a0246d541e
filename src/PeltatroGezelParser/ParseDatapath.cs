/*
 * Parses one datapath declaration, starting at the dp keyword, and records it in the parent model.
 * After the name, the next token picks one of three forms: a parenthesised port list followed by a
 * braced body, a colon and the name of a datapath to clone, or a braced body with no ports. Each
 * form hands the same Datapath object to ParseDatapathIo and ParseDatapathDefinition, which fill
 * it in place. The recovery set SetFL starts with every token the declaration can use and loses
 * tokens as they are passed. Only a named datapath is registered.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseDatapath
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Dp);

        public static void Parse(Set<Token> follow, Tokenizer t, Model.Model parent)
        {
            ParserDebug.WriteLine("Entering 'ParseDatapath'", ConsoleColor.Red);

            Position startPosition;
            Datapath dp;
            String dpName;
            // Recovery set with every later token of the declaration, including the starts of the
            // port list and body, so recovery after the keyword or name can stop inside the
            // declaration.
            Set<Token> SetFL = new Set<Token>(Token.Identifier, Token.LeftBrace, Token.RightBrace, Token.Colon);
            SetFL = SetFL.Union(ParseDatapathIo.First);
            SetFL = SetFL.Union(ParseDatapathDefinition.First);

            // datapath
            startPosition = t.CurrentStartPosition;
            t.Accept(Token.Dp, follow.Union(SetFL));

            // idendifier
            dpName = null;
            // The name is read only when an identifier is present; otherwise dpName stays null and
            // the datapath is built but never added to parent.Datapaths.
            if (t.CurrentToken == Token.Identifier)
            {
                dpName = t.CurrentString;
            }
            t.Accept(Token.Identifier, follow.Union(SetFL));

            // The datapath is created before its contents so the port and body parsers can add to
            // it; its end position stays null until a closing token is reached.
            dp = new Datapath(parent, dpName, startPosition, null);

            t.Check(follow.Union(SetFL));

            // The colon is only valid right after the name, so it leaves the set before the port
            // list and body are parsed.
            SetFL.Remove(Token.Colon);

            if (ParseDatapathIo.First.Contains(t.CurrentToken))
            {
                ParseDatapathIo.Parse(
                    follow.Union(SetFL),
                    t, dp);

                // Each Remove drops a token once its place has passed; for example, after the left
                // brace the set still holds the right brace, so the body parser can stop on it.
                SetFL.Remove(Token.LeftBrace);
                t.Accept(Token.LeftBrace, follow.Union(SetFL));

                ParseDatapathDefinition.Parse(
                    follow.Union(SetFL),
                    t, dp);

                SetFL.Remove(Token.RightBrace);
                // The end position is read before the closing brace is accepted, so it marks that
                // brace's end.
                dp.EndPosition = t.CurrentEndPosition;
                t.Accept(Token.RightBrace, follow);
            }
            else
            {
                if (t.CurrentToken == Token.Colon)
                {
                    // Cloned DP
                    t.Accept(Token.Colon, follow.Union(Token.Identifier));

                    // The clone source is recorded only when the datapath itself is named and an
                    // identifier follows the colon; the Accept below runs either way.
                    if (t.CurrentToken == Token.Identifier && dpName != null)
                    {
                        dp.ClonedFromDatapath = t.CurrentString;
                    }
                    dp.EndPosition = t.CurrentEndPosition;
                    t.Accept(Token.Identifier, follow);
                }
                else
                {
                    if (t.CurrentToken == Token.LeftBrace)
                    {
                        // With no port list, neither an identifier nor another left brace can
                        // follow, so both leave the set before the body.
                        SetFL.Remove(Token.Identifier);
                        SetFL.Remove(Token.LeftBrace);
                        
                        t.Accept(Token.LeftBrace, follow.Union(SetFL));

                        ParseDatapathDefinition.Parse(
                            follow.Union(SetFL),
                            t, dp);

                        SetFL.Remove(Token.RightBrace);
                        dp.EndPosition = t.CurrentEndPosition;
                        t.Accept(Token.RightBrace, follow);
                    }
                    else
                    {
                        // None of the three forms matched: dp keeps a null end position, and the
                        // error lists the follow set plus the remaining declaration tokens as
                        // expected.
                        t.Errors.Add(new UnexpectedTokenParseError(
                                t.CurrentPosition,
                                t.CurrentToken,
                                follow.Union(SetFL)));
                    }
                }
            }

            if (dpName != null)
            {
                // A second datapath with the same name is reported against the first, which stays
                // registered; the new one is dropped.
                if (parent.Datapaths.ContainsKey(dpName))
                {
                    t.Errors.Add(new DuplicateDatapathNameParseError(
                        dp,
                        parent.Datapaths[dpName]));
                }
                else
                {
                    parent.Datapaths.Add(dpName, dp);
                }
            }

            ParserDebug.WriteLine("Leaving 'ParseDatapath'", ConsoleColor.Yellow);
        }
    }
}
