/*
 * Parses a local sig or reg declaration at the start of an sfg body: the keyword, an identifier
 * list, a colon and a signal type. The result is stored on the SignalFlowGraph. Only the first
 * identifier is used; it becomes sfg.Register or sfg.Signal, built with the sfg's parent datapath,
 * the parsed width and signedness, and that identifier's positions. No semicolon is consumed here,
 * because ParseSfgInternals accepts it afterwards.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using System.Collections.Generic;

namespace Peltatro.Gezel.Parser
{
    public static class ParseLocalSignalElement
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Sig, Token.Reg);

        public static void Parse(Set<Token> follow, Tokenizer t, SignalFlowGraph sfg)
        {
            ParserDebug.WriteLine("Entering 'ParseLocalSignalElement'", ConsoleColor.Red);

            // (SIG|REG) ListOfIdentifiers COLON SignalType
            Set<Token> SetFL = new Set<Token>(Token.Sig, Token.Reg, Token.Colon);
            SetFL = SetFL.Union(ParseList.First);
            SetFL = SetFL.Union(ParseSignalType.First);

            // Recovery before the keyword may stop at the keyword, a list start, the colon or a
            // type start, as well as at a follow token.
            t.Check(SetFL.Union(follow));

            // Only one of the two keywords can occur, so both leave the set together.
            SetFL.Remove(new Token[] { Token.Sig, Token.Reg });

            // signalType stays Nil when neither keyword is found, so after the error nothing is
            // stored on the sfg even if the rest parses.
            Token signalType = Token.Nil;
            Position pos = null;
            if (t.CurrentToken == Token.Sig)
            {
                pos = t.CurrentPosition;
                t.Accept(Token.Sig, follow.Union(SetFL));
                signalType = Token.Sig;
            }
            else if (t.CurrentToken == Token.Reg)
            {
                pos = t.CurrentPosition;
                t.Accept(Token.Reg, follow.Union(SetFL));
                signalType = Token.Reg;
            }
            else
            {
                t.Errors.Add(new UnexpectedTokenParseError(
                        t.CurrentPosition,
                        t.CurrentToken,
                        follow.Union(SetFL)
                ));
            }

            SetFL.Remove(ParseList.First);
            List<CompoundPosition> posList = new List<CompoundPosition>();
            List<String> idList = ParseList.Parse(
                follow.Union(SetFL),
                t,
                ref posList);

            SetFL.Remove(Token.Colon);
            t.Accept(Token.Colon, follow.Union(SetFL));

            // The type is parsed against the caller's follow set alone; from ParseSfgInternals
            // that set holds the semicolon and the expression starts.
            SignalTypeInfo type = ParseSignalType.Parse(
                    follow,
                    t);

            if (signalType == Token.Reg)
            {
                // An empty list leaves the sfg unchanged; with "a, b" only a is stored, and
                // posList[0] matches it because posList began empty.
                if (idList.Count > 0)
                    sfg.Register = new Register(
                        sfg.Parent,
                        idList[0],
                        type.Width,
                        type.Signed,
                        posList[0].StartPosition,
                        posList[0].EndPosition);
            }
            else if (signalType == Token.Sig)
            {
                if (idList.Count > 0)
                    sfg.Signal = new Signal(
                        sfg.Parent,
                        idList[0],
                        type.Width,
                        type.Signed,
                        posList[0].StartPosition,
                        posList[0].EndPosition);
            }

            ParserDebug.WriteLine("Leaving 'ParseLocalSignalElement'", ConsoleColor.Yellow); ;
        }
    }
}
