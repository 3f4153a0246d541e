/*
 * Parses a datapath-level declaration of signals, registers or a lookup table and adds the results
 * to the Datapath's Signals, Registers or LookupTables. The keyword picks the branch. Each branch
 * reads an identifier list, a colon and a signal type; the lookup branch then also reads an assign
 * and a braced table through ParseLookupTableContent. Each new name is checked with
 * dp.GetIdentifier, and a name already known is reported with both positions and skipped. The
 * recovery set lists all tokens of the three forms and loses each one once its place has passed.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Parser
{
    public static class ParseSignalElement
    {
        /// <summary>
        /// The three keywords that start a declaration; ParseDatapathElement tests this set first.
        /// </summary>
        public static readonly Set<Token> First = new Set<Token>(Token.Sig, Token.Reg, Token.Lookup);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseSignalElement'", ConsoleColor.Red);

            // LOOKUP? (SIG|REG) ListOfIdentifiers COLON SignalType
            // si hay lookup => ASSIGN LookupTableContent
            Set<Token> SetFL = new Set<Token>(Token.Sig, Token.Reg, Token.Lookup, Token.Colon, Token.Assign, Token.Semicolon);
            // The set also holds the list starts and the table's left brace, so recovery can stop
            // at any point of any of the three forms.
            SetFL = SetFL.Union(ParseList.First);
            SetFL = SetFL.Union(ParseLookupTableContent.First);

            t.Check(follow.Union(SetFL));

            // Only one keyword can start the declaration, so all three leave the set together once
            // the branch is chosen.
            SetFL.Remove(new Token[] { Token.Lookup, Token.Sig, Token.Reg });

            Position startPosition = t.CurrentPosition;
            if (t.CurrentToken == Token.Lookup)
            {
                // si hay lookup => ASSIGN LookupTableContent

                t.Accept(Token.Lookup, follow.Union(SetFL));

                // From here, each Remove drops the token whose turn has come; for example, after
                // the colon the set holds the assign, the left brace and the semicolon.
                SetFL.Remove(ParseList.First);
                List<CompoundPosition> posList = new List<CompoundPosition>();

                List<String> idList = ParseList.Parse(
                    follow.Union(SetFL),
                    t,
                    ref posList);

                SetFL.Remove(Token.Colon);
                t.Accept(Token.Colon, follow.Union(SetFL));


                SetFL.Remove(ParseSignalType.First);
                SignalTypeInfo type = ParseSignalType.Parse(
                        follow.Union(SetFL),
                        t);

                SetFL.Remove(Token.Assign);
                t.Accept(Token.Assign, follow.Union(SetFL));

                SetFL.Remove(ParseLookupTableContent.First);
                // The table type is passed down, so every entry shares the declared width and
                // signedness.
                Integer[] integerTable = ParseLookupTableContent.Parse(
                    follow.Union(SetFL),
                    t,
                    type);

                t.Accept(Token.Semicolon, follow);

                // Only the first identifier names the table: "a, b : ..." creates one table called
                // a.
                if (idList.Count > 0)
                {
                    // The table is built before the duplicate check so the error message can show
                    // it.
                    LookupTable lookupTable = new LookupTable(
                         dp,
                         idList[0],
                         integerTable,
                         type.Width,
                         type.Signed,
                         posList[0].StartPosition,
                         posList[0].EndPosition
                         );

                    // A non-null result from dp.GetIdentifier counts as an earlier definition; the
                    // error then gives the new table and both start positions, and the table is
                    // not added.
                    if (dp.GetIdentifier(idList[0]) != null)
                    {
                        ErrorMessage msg = new ErrorMessage();
                        msg.AddString("Duplicate definition of identifier '");
                        msg.AddEntity(lookupTable);
                        msg.AddString("' at ");
                        msg.AddPosition(lookupTable.StartPosition);
                        msg.AddString(". Previously defined at ");
                        msg.AddPosition(dp.GetIdentifier(idList[0]).StartPosition);
                        msg.AddString(".");
                        // All three declaration kinds report duplicates with the
                        // DuplicateSymbolDefintion error type, whatever the entity is.
                        t.Errors.Add(new ParseError(ParseErrorType.DuplicateSymbolDefintion, msg));
                    }
                    else if (!dp.LookupTables.ContainsKey(idList[0]))
                    {
                        dp.LookupTables.Add(idList[0], lookupTable);
                    }
                }
            }
            else if (t.CurrentToken == Token.Sig)
            {
                // The table's left brace cannot appear in a signal declaration, so it leaves the
                // set before the keyword is accepted.
                SetFL.Remove(ParseLookupTableContent.First);
                t.Accept(Token.Sig, follow.Union(SetFL));
                
                SetFL.Remove(ParseList.First);
                List<CompoundPosition> posList = new List<CompoundPosition>();

                List<String> idList = ParseList.Parse(
                    follow.Union(SetFL),
                    t,
                    ref posList);

                SetFL.Remove(Token.Colon);
                t.Accept(Token.Colon, follow.Union(SetFL));

                SignalTypeInfo type = ParseSignalType.Parse(
                        follow.Union(SetFL),
                        t);

                t.Accept(Token.Semicolon, follow);

                // Every name in the list becomes a Signal: "sig a, b : ..." adds a and b with one
                // shared type, and each gets its own positions from posList.
                for (int i = 0; i < idList.Count; i++)
                {
                    Signal signal = new Signal(
                        dp,
                        idList[i],
                        type.Width,
                        type.Signed,
                        posList[i].StartPosition,
                        posList[i].EndPosition
                        );

                    // Each name is checked on its own, so a duplicate is reported and skipped
                    // while the other names in the list are still added.
                    if (dp.GetIdentifier(idList[i]) != null)
                    {
                        ErrorMessage msg = new ErrorMessage();
                        msg.AddString("Duplicate definition of identifier '");
                        msg.AddEntity(signal);
                        msg.AddString("' at ");
                        msg.AddPosition(signal.StartPosition);
                        msg.AddString(". Previously defined at ");
                        msg.AddPosition(dp.GetIdentifier(idList[i]).StartPosition);
                        msg.AddString(".");
                        t.Errors.Add(new ParseError(ParseErrorType.DuplicateSymbolDefintion, msg));
                    }
                    else
                    {
                        dp.Signals.Add(idList[i], signal);
                    }
                }
            }
            else if (t.CurrentToken == Token.Reg)
            {
                // The reg branch mirrors the sig branch, with Register objects and dp.Registers.
                SetFL.Remove(ParseLookupTableContent.First);
                t.Accept(Token.Reg, follow.Union(SetFL));

                SetFL.Remove(ParseList.First);
                List<CompoundPosition> posList = new List<CompoundPosition>();

                List<String> idList = ParseList.Parse(
                    follow.Union(SetFL),
                    t,
                    ref posList);

                SetFL.Remove(Token.Colon);
                t.Accept(Token.Colon, follow.Union(SetFL));

                SignalTypeInfo type = ParseSignalType.Parse(
                        follow.Union(SetFL),
                        t);

                t.Accept(Token.Semicolon, follow);

                // The same per-name rule as for signals applies here.
                for (int i = 0; i < idList.Count; i++)
                {
                    Register reg = new Register(
                        dp,
                        idList[i],
                        type.Width,
                        type.Signed,
                        posList[i].StartPosition,
                        posList[i].EndPosition
                        );

                    if (dp.GetIdentifier(idList[i]) != null)
                    {
                        ErrorMessage msg = new ErrorMessage();
                        msg.AddString("Duplicate definition of identifier '");
                        msg.AddEntity(reg);
                        msg.AddString("' at ");
                        msg.AddPosition(reg.StartPosition);
                        msg.AddString(". Previously defined at ");
                        msg.AddPosition(dp.GetIdentifier(idList[i]).StartPosition);
                        msg.AddString(".");
                        t.Errors.Add(new ParseError(ParseErrorType.DuplicateSymbolDefintion, msg));
                    }
                    else
                    {
                        dp.Registers.Add(idList[i], reg);
                    }
                }
            }
            else
            {
                // Reached when Check stopped on a follow token that is none of the three keywords;
                // nothing is added to dp.
                t.Errors.Add(new UnexpectedTokenParseError(
                        t.CurrentPosition,
                        t.CurrentToken,
                        follow.Union(SetFL)
                ));
            }

            ParserDebug.WriteLine("Leaving 'ParseSignalElement'", ConsoleColor.Yellow);
        }
    }
}
