/*
 * Reads the body of a sequencer: a semicolon-separated series of graph names and composite
 * elements, appended in order to the controller's SignalFlowGraphRefs. Unlike the fsm rule, it
 * creates no states or transitions and does not test for repeated names, so a name written twice
 * is added twice.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser
{
    public static class ParseSequenceDefinition
    {
        /// <summary>
        /// This set is empty, so removing it from a follow set, as ParseSequencer does, changes
        /// nothing.
        /// </summary>
        public static readonly Set<Token> First = new Set<Token>();

        public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
        {
            ParserDebug.WriteLine("Entering 'ParseSequenceDefinition'", ConsoleColor.Red);

            Set<Token> localFollow = new Set<Token>(Token.Semicolon, Token.Identifier);
            localFollow = localFollow.Union(ParseCompositeSequenceElement.First);

            bool exitFlag = false;
            // The loop runs again only after a semicolon, so a trailing semicolon gives one more
            // pass that adds nothing. For example, two names separated by a semicolon and followed
            // by a closing brace add both names and stop at the brace.
            do
            {
                t.Check(follow.Union(localFollow));
                if (t.CurrentToken == Token.Identifier)
                {
                    controller.SignalFlowGraphRefs.Add(t.CurrentString);
                    t.Accept(Token.Identifier, follow.Union(localFollow));
                }
                else if (ParseCompositeSequenceElement.First.Contains(t.CurrentToken))
                {
                    // A composite element adds every name it returns, in order.
                    controller.SignalFlowGraphRefs.AddRange(ParseCompositeSequenceElement.Parse(follow.Union(localFollow), t).ToArray());
                }
                t.Check(follow.Union(localFollow));
                if (t.CurrentToken == Token.Semicolon)
                {
                    t.Accept(Token.Semicolon, follow.Union(localFollow));
                }
                else
                {
                    exitFlag = true;
                }
            } while (!(exitFlag));

            ParserDebug.WriteLine("Leaving 'ParseSequenceDefinition'", ConsoleColor.Yellow);
        }
    }
}
