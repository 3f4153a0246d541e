/*
 * Parses a hardwired controller, 'hardwired name(datapath) { sfg; ... }', into a Controller tied
 * to the parent model. The outer routine records the name, datapath reference and span, then hands
 * the controller to the definition parser, which appends each listed signal flow graph name in
 * order. The controller enters the parent's Controllers map only when both identifiers were
 * present. A duplicate name is reported as an error and does not replace the existing entry.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Token = Peltatro.Gezel.Parser.Token;

namespace Peltatro.Gezel.Parser
{

    /// <summary>
    /// Parser class for hardwired controllers
    /// </summary>
    public static class ParseHardwired  
    {
        /// first(hardwired) = {hardwired}
        public static readonly Set<Token> First = new Set<Token>(Token.Hardwired);

        ///   { identifier, '(', identifier, ')', hardwired definition, FOLLOW }
        public static void Parse(Set<Token> follow, Tokenizer t, Peltatro.Gezel.Model.Model parent)
        {
            Set<Token> local = new Set<Token>(Token.Identifier, Token.LeftParenthesis, Token.RightParenthesis,
                                               Token.LeftBrace, Token.RightBrace);
            local = local.Union(ParseHardwiredDefinition.First);
            
            // The start position is taken before the hardwired keyword is consumed, so the span
            // begins at it.
            Position startPosition = t.CurrentPosition;

            t.Accept(Token.Hardwired, follow.Union(local));
            // 2 identifiers must be read; remember first one as name
            string name = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
            Controller controller = new Controller(parent, name, startPosition, null);
            controller.Type = Controller.ControllerType.Hardwired;
            t.Accept(Token.Identifier, follow.Union(local));
            local.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(local));
            // remember this identifier as reference to datapath
            controller.DatapathRef = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
            local.Remove(Token.Identifier);
            t.Accept(Token.Identifier, follow.Union(local));
            local.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(local));
            local.Remove(Token.LeftBrace);
            t.Accept(Token.LeftBrace, follow.Union(local));
            local.Remove(ParseHardwiredDefinition.First);
            ParseHardwiredDefinition.Parse(follow.Union(local), t, controller);
            // The end position is read while the closing brace is current, so the span ends at it.
            controller.EndPosition = t.CurrentEndPosition; 
            local.Remove(Token.RightBrace);
            t.Accept(Token.RightBrace, follow.Union(local));
            // For example, a second 'hardwired h1(dp1)' finds h1 already in the map and records an
            // error naming both controllers.
            if (name != null && controller.DatapathRef != null) { // make sure NAME and DPREF EXIST
                if (parent.Controllers.ContainsKey(name)) { // check uniqiueness
                    t.Errors.Add(new
                                 DuplicateControllerNameParseError(controller,
                                                                   parent.Controllers
                                                                       [name]));
                } else {
                    
                    parent.Controllers.Add(name, controller);
                
                }
            }
        }
    }

    public static class ParseHardwiredDefinition 
    {
        /// first(HARDWIRED_DEFINITION) = { identifier }
        public static readonly Set<Token> First = new Set<Token>(Token.Identifier);

        public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
        {
            //   { identifier, trace directive, ;, FOLLOW }
            Set<Token> local = new Set<Token>(Token.Identifier, Token.TraceDirective, Token.Semicolon);
            bool exitLoop = false;
            // Each pass takes one 'identifier;' or 'trace directive;' entry. Any other token ends
            // the loop and is left for the caller's closing-brace Accept, so an empty body adds no
            // references.
            do {
                t.Check(follow.Union(local));
                if (t.CurrentToken == Token.Identifier) {
                    // The name is stored before Accept, because Accept moves past the identifier.
                    controller.SignalFlowGraphRefs.Add(t.CurrentString);
                    t.Accept(Token.Identifier, follow.Union(local));
                    t.Accept(Token.Semicolon, follow.Union(local));
                } else if (t.CurrentToken == Token.TraceDirective) {
                    // Taken as in an fsm sfg list, where it names no signal flow graph.
                    t.Accept(Token.TraceDirective, follow.Union(local));
                    t.Accept(Token.Semicolon, follow.Union(local));
                } else {
                    exitLoop = true;
                }
            } while (!exitLoop);
        }
    }
}
