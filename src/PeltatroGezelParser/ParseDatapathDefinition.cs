/*
 * Parses a datapath body as zero or more elements, passing the same Datapath to
 * ParseDatapathElement until the current token cannot start one.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseDatapathDefinition
    {
        public static readonly Set<Token> First = ParseDatapathElement.First;

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseDatapathDefinition'", ConsoleColor.Red);

            // DatapathDefinition ::= DatapathElement*
            bool hasStopped = false;
            do
            {
                // Check skips stray tokens up to an element start or a follow token, so junk
                // between elements does not end the body early.
                t.Check(follow.Union(First));
                if (ParseDatapathElement.First.Contains(t.CurrentToken))
                    ParseDatapathElement.Parse(follow.Union(First), t, dp);
                else
                    hasStopped = true;
            } while (!hasStopped);

            ParserDebug.WriteLine("Leaving 'ParseDatapathDefinition'", ConsoleColor.Yellow);
        }
    }
}
