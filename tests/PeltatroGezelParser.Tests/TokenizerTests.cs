using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;
using Xunit;

namespace Peltatro.Gezel.Parser.Tests
{
    public class TokenizerTests
    {
        private static List<Token> tokens(Tokenizer t, List<string> strings)
        {
            List<Token> result = new List<Token>();
            while (t.CurrentToken != Token.Eof)
            {
                result.Add(t.CurrentToken);
                strings.Add(t.CurrentString);
                t.Accept(t.CurrentToken, new Set<Token>());
            }
            return result;
        }

        [Fact]
        public void ScansKeywordsDirectivesLiteralsAndOperatorsSkippingComments()
        {
            Tokenizer t = new Tokenizer(
                "dp in_1 // comment\n$display $trace $option /* a\n b */ 012 0x1F 0b10 0 \"s t\" " +
                "-> <= < << >> >= == != = ~ # @ ? . !", "t.fdl");
            List<string> strings = new List<string>();

            Assert.Equal(new[] {
                Token.Dp, Token.Identifier, Token.Display, Token.TraceDirective, Token.Nil,
                Token.Number, Token.Number, Token.Number, Token.Number, Token.Str,
                Token.Transition, Token.Lte, Token.Lt, Token.Sla, Token.Sra, Token.Gte, Token.Eq, Token.Neq,
                Token.Assign, Token.Not, Token.Concat, Token.At, Token.Quest, Token.Dot, Token.Nil }, tokens(t, strings).ToArray());
            Assert.Equal(new[] { "in_1", "12", "0x1F", "0b10", "0", "s t" },
                new[] { strings[1], strings[5], strings[6], strings[7], strings[8], strings[9] });
            Assert.Empty(t.Errors);
        }

        [Fact]
        public void PositionsAreOneBasedAndTheEndIsTheTokensLastCharacter()
        {
            Tokenizer t = new Tokenizer("sig\n  width ns(0x10)", "t.fdl");
            t.Accept(Token.Sig, new Set<Token>());

            Assert.Equal("t.fdl(2,3)", t.CurrentPosition.ToString());
            Assert.Equal("t.fdl(2,7)", t.CurrentEndPosition.ToString());
            t.Accept(Token.Identifier, new Set<Token>());
            t.Accept(Token.Ns, new Set<Token>());
            t.Accept(Token.LeftParenthesis, new Set<Token>());
            Assert.Equal(16, t.CurrentInt);
            t.Accept(Token.Number, new Set<Token>());
            t.Accept(Token.RightParenthesis, new Set<Token>());
            // The end of the text is returned for good, at a position of its own.
            t.Accept(Token.Eof, new Set<Token>());
            Assert.Equal(Token.Eof, t.CurrentToken);
            Assert.Equal("t.fdl(2,17)", t.CurrentPosition.ToString());
        }

        [Fact]
        public void AcceptAndCheckReportThenSkipToTheFollowSet()
        {
            Tokenizer t = new Tokenizer("a b ; c", "t.fdl");

            // A token already in follow counts the missing one as inserted: nothing is skipped.
            t.Accept(Token.Semicolon, new Set<Token>(Token.Identifier));
            Assert.Equal("a", t.CurrentString);
            t.Check(new Set<Token>(Token.Semicolon));
            Assert.Equal(Token.Semicolon, t.CurrentToken);
            t.Check(new Set<Token>(Token.Semicolon));
            // Skipping stops at the end of the text.
            t.Accept(Token.Comma, new Set<Token>(Token.Dp));

            Assert.Equal(Token.Eof, t.CurrentToken);
            Assert.Equal(new[] {
                "Expected ';' found 'identifier' at t.fdl(1,1)",
                "Expected ';' found 'identifier' at t.fdl(1,1)",
                "Expected ',' found ';' at t.fdl(1,5)" }, t.Errors.ConvertAll(e => e.ToString()));
        }

        [Fact]
        public void StringRunningIntoANewlineIsReportedAtItsStart()
        {
            Tokenizer t = new Tokenizer("  \"abc\n;", "t.fdl");

            Assert.Equal(Token.Str, t.CurrentToken);
            Assert.Equal("abc", t.CurrentString);
            Assert.Equal(ParseErrorType.NewlineInString, Assert.Single(t.Errors).Type);
            Assert.Equal("t.fdl(1,3)", t.Errors[0].ErrorMessage.Position.ToString());
        }
    }
}
