/*
 * Parses one element of a datapath body by dispatching on the current token to the signal, sfg,
 * use or trace parser, each of which adds what it parses to the given Datapath.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseDatapathElement
    {
        /// <summary>
        /// Union of the four element parsers' first sets; ParseDatapathDefinition loops while the
        /// current token is in it, so a new element kind must be added both here and in the
        /// dispatch below.
        /// </summary>
        public static readonly Set<Token> First = 
            new Set<Token>().Union(ParseSignalElement.First)
                            .Union(ParseSfgElement.First)
                            .Union(ParseDatapathIncludeElement.First)
                            .Union(ParseTraceSignalElement.First);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseDatapathElement'", ConsoleColor.Red);

            // Check stops at an element start or at a token of the caller's follow set, such as the
            // closing brace, so recovery here never swallows what follows the body.
            t.Check(follow.Union(First));

            if (ParseSignalElement.First.Contains(t.CurrentToken))
            {
                // Each branch passes the caller's follow set unchanged, so the element parsers
                // recover to the same tokens the body does.
                ParseSignalElement.Parse(follow, t, dp);
            }
            else if (ParseSfgElement.First.Contains(t.CurrentToken))
            {
                ParseSfgElement.Parse(follow, t, dp);
            }
            else if (ParseDatapathIncludeElement.First.Contains(t.CurrentToken))
            {
                ParseDatapathIncludeElement.Parse(follow, t, dp);
            }
            else if (ParseTraceSignalElement.First.Contains(t.CurrentToken))
            {
                ParseTraceSignalElement.Parse(follow, t, dp);
            }
            else
            {
                // Reached when Check stopped on a follow token that starts no element; the error
                // lists only the element starts as expected.
                t.Errors.Add(new UnexpectedTokenParseError(
                        t.CurrentPosition,
                        t.CurrentToken,
                        First));
            }

            ParserDebug.WriteLine("Leaving 'ParseDatapathElement'", ConsoleColor.Yellow);
        }
    }
}
