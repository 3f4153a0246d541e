/*
 * Parses a constant declaration of the form constant name : type = number ; and stores it as a
 * leaf expression in the model's constant table. Error recovery uses a set that shrinks as each
 * expected element is passed, so after a missing token the tokenizer can resynchronise on the
 * elements still ahead or on the caller's follow set.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    public static class ParseConstant
    {
        public static void Parse(Set<Token> follow, Tokenizer t, Model.Model model)
        {
            Set<Token> recovery;
            string constantName;
            string constantValue;
            Position start;
            Position end;

            recovery = new Set<Token>(Token.Identifier, Token.Colon, Token.Assign, Token.Number, Token.Semicolon);
            recovery = recovery.Union(ParseSignalType.First);
            start = t.CurrentStartPosition;

            // Each element is removed from recovery once it has been consumed, so a later error
            // does not resynchronise on a token the parser has already passed.
            t.Accept(Token.Constant, follow.Union(recovery));

            // The name and value are read before Accept consumes the token; each stays null if the
            // expected token is absent.
            constantName = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;
            recovery.Remove(Token.Identifier);
            t.Accept(Token.Identifier, follow.Union(recovery));

            recovery.Remove(Token.Colon);
            t.Accept(Token.Colon, follow.Union(recovery));

            recovery.Remove(ParseSignalType.First);
            SignalTypeInfo type = ParseSignalType.Parse(follow.Union(recovery), t);

            recovery.Remove(Token.Assign);
            t.Accept(Token.Assign, follow.Union(recovery));

            constantValue = (t.CurrentToken == Token.Number) ? t.CurrentString : null;
            // Only the semicolon is added to the follow set here, since it is the last element of
            // the declaration.
            t.Accept(Token.Number, follow.Union(Token.Semicolon));
            end = t.CurrentEndPosition;
            t.Accept(Token.Semicolon, follow);

            // A declaration missing its name or value is dropped here without reporting a further
            // error.
            if (constantName != null && constantValue != null)
            {
                // The constant takes the declared width and sign, not those of its literal.
                LeafExpression le = new LeafExpression(ExpressionType.Constant, constantValue, type.Width, type.Signed, start, end);
                
                // The first definition wins; a repeat is reported with both positions and is not
                // stored.
                if (model.Constants.ContainsKey(constantName))
                {
                    ErrorMessage err = new ErrorMessage();
                    err.AddString("Duplicate definition of constant '");
                    err.AddString(constantName);
                    err.AddString("' at ");
                    err.AddPosition(le.StartPosition);
                    err.AddString(". Previously defined at ");
                    err.AddPosition(model.Constants[constantName].StartPosition);
                    err.AddString(".");
                    t.Errors.Add(new ParseError(ParseErrorType.DuplicateConstantDefinition, err));
                }
                else
                {
                    model.Constants.Add(constantName, le);
                }
            }
        }

        /// <summary>
        /// The tokens that can start a constant declaration.
        /// </summary>
        public static Set<Token> First = new Set<Token>(Token.Constant);
    }
}
