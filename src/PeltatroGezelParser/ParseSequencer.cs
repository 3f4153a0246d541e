/*
 * Parses a sequencer block: the Sequencer keyword, a controller name, a parenthesised datapath
 * name and a braced body that ParseSequenceDefinition fills with graph names. The header,
 * follow-set shrinking and registration follow the same steps as the fsm rule, but the controller
 * is marked as a Sequencer. Both rules register into the same parent.Controllers map.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser
{
    public static class ParseSequencer
    {
        public static readonly Set<Token> First = new Set<Token>(Token.Sequencer);

        public static void Parse(Set<Token> follow, Tokenizer t, Model.Model parent)
        {
            ParserDebug.WriteLine("Entering 'ParseSequencer'", ConsoleColor.Red);

            Set<Token> localFollow = new Set<Token>(Token.Identifier, Token.LeftParenthesis, Token.RightParenthesis, Token.LeftBrace, Token.RightBrace);

            // Taken before the keyword is accepted, so the controller's span starts at the
            // Sequencer token.
            Position startPosition = t.CurrentStartPosition;

            t.Accept(Token.Sequencer, follow.Union(localFollow));
            string controllerIdString = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;

            // The controller is created before its name is accepted, while CurrentString still
            // holds that name. A missing name leaves controllerIdString null.
            Controller controller = new Controller(parent, controllerIdString, startPosition, null);
            controller.Type = Controller.ControllerType.Sequencer;

            t.Accept(Token.Identifier, follow.Union(localFollow));
            localFollow.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(localFollow));

            controller.DatapathRef = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;

            localFollow.Remove(Token.Identifier);
            t.Accept(Token.Identifier, follow.Union(localFollow));
            localFollow.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(localFollow));
            localFollow.Remove(Token.LeftBrace);
            t.Accept(Token.LeftBrace, follow.Union(localFollow));
            localFollow.Remove(ParseSequenceDefinition.First);

            ParseSequenceDefinition.Parse(follow.Union(localFollow), t, controller);

            controller.EndPosition = t.CurrentEndPosition;

            localFollow.Remove(Token.RightBrace);
            // By this point localFollow is empty, so the closing brace gets only the outer follow
            // set.
            t.Accept(Token.RightBrace, follow.Union(localFollow));

            // The controller is registered only when both the name and the datapath were read. On
            // a name clash the first controller is kept and the new one is reported, whether the
            // first was a sequencer or an fsm.
            if (controllerIdString != null && controller.DatapathRef != null)
            {
                if (parent.Controllers.ContainsKey(controllerIdString))
                {
                    t.Errors.Add(new DuplicateControllerNameParseError(controller, parent.Controllers[controllerIdString]));
                }
                else
                {
                    parent.Controllers.Add(controllerIdString, controller);
                }
            }

            ParserDebug.WriteLine("Leaving 'ParseSequencer'", ConsoleColor.Yellow);
        }
    }
}
