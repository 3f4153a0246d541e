using System;
using System.Collections.Generic;

using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// Scans GEZEL text one token ahead of the parse rules. The current token is the look-ahead:
    /// its text and positions are read before Accept moves past it. Whitespace, // and /* */
    /// comments are skipped. Lines and columns count from 1; CurrentEndPosition is the last
    /// character of the current token.
    /// </summary>
    public class Tokenizer
    {
        /// <summary>
        /// The text of every token in messages; from Dp on, also the source spelling that the
        /// scanner matches.
        /// </summary>
        private static readonly Dictionary<Token, string> spellings = new Dictionary<Token, string> {
            { Token.Nil, "unknown symbol" }, { Token.Eof, "end of file" }, { Token.Identifier, "identifier" },
            { Token.Number, "number" }, { Token.Str, "string" },
            { Token.Dp, "dp" }, { Token.Sfg, "sfg" }, { Token.Fsm, "fsm" }, { Token.Hardwired, "hardwired" },
            { Token.Sequencer, "sequencer" }, { Token.System, "system" }, { Token.Ipblock, "ipblock" },
            { Token.Ipparm, "ipparm" }, { Token.Iptype, "iptype" }, { Token.Stimulus, "stimulus" },
            { Token.Constant, "constant" }, { Token.Lookup, "lookup" }, { Token.Reg, "reg" }, { Token.Sig, "sig" },
            { Token.Ns, "ns" }, { Token.Tc, "tc" }, { Token.In, "in" }, { Token.Out, "out" }, { Token.Use, "use" },
            { Token.State, "state" }, { Token.Initial, "initial" }, { Token.If, "if" }, { Token.Then, "then" },
            { Token.Else, "else" },
            { Token.Display, "$display" }, { Token.FinishDirective, "$finish" }, { Token.Cycle, "$cycle" },
            { Token.Dec, "$dec" }, { Token.Hex, "$hex" }, { Token.Bin, "$bin" }, { Token.DpDirective, "$dp" },
            { Token.SfgDirective, "$sfg" }, { Token.TraceDirective, "$trace" },
            { Token.LeftParenthesis, "(" }, { Token.RightParenthesis, ")" }, { Token.LeftBrace, "{" },
            { Token.RightBrace, "}" }, { Token.LeftBracket, "[" }, { Token.RightBracket, "]" },
            { Token.Semicolon, ";" }, { Token.Comma, "," }, { Token.Colon, ":" }, { Token.Dot, "." },
            { Token.Quest, "?" }, { Token.Assign, "=" }, { Token.At, "@" }, { Token.Transition, "->" },
            { Token.Add, "+" }, { Token.Sub, "-" }, { Token.Mul, "*" }, { Token.Div, "/" }, { Token.Mod, "%" },
            { Token.Concat, "#" }, { Token.Sla, "<<" }, { Token.Sra, ">>" }, { Token.And, "&" }, { Token.Ior, "|" },
            { Token.Xor, "^" }, { Token.Not, "~" }, { Token.Eq, "==" }, { Token.Neq, "!=" }, { Token.Lt, "<" },
            { Token.Gt, ">" }, { Token.Lte, "<=" }, { Token.Gte, ">=" } };

        private static readonly Dictionary<string, Token> tokensBySpelling = new Dictionary<string, Token>();

        static Tokenizer()
        {
            foreach (KeyValuePair<Token, string> spelling in spellings)
                if (spelling.Key >= Token.Dp)
                    tokensBySpelling.Add(spelling.Value, spelling.Key);
        }

        private readonly string text;
        private readonly string fileName;
        private readonly List<ParseError> errors = new List<ParseError>();

        // The next character to scan, with its line and column.
        private int index;
        private uint line = 1;
        private uint column = 1;

        private Token currentToken;
        private string currentString;
        private Position currentPosition;
        private Position currentEndPosition;

        public Tokenizer(string text, string fileName)
        {
            this.text = text ?? "";
            this.fileName = fileName;
            next();
        }

        public Token CurrentToken { get { return currentToken; } }

        /// <summary>
        /// The name of an identifier, the literal of a number (decimal leading zeros dropped,
        /// "0x"/"0b" kept) or the content of a string without its quotes.
        /// </summary>
        public string CurrentString { get { return currentString; } }

        /// <summary>
        /// The value of the current number, held at int.MaxValue if it does not fit.
        /// </summary>
        public int CurrentInt
        {
            get
            {
                bool prefixed = currentString.Length > 1 && Char.IsLetter(currentString[1]);
                int radix = !prefixed ? 10 : Char.ToLower(currentString[1]) == 'x' ? 16 : 2;
                long value = 0;
                foreach (char digit in prefixed ? currentString.Substring(2) : currentString)
                    value = System.Math.Min(int.MaxValue, value * radix + Convert.ToInt32(digit.ToString(), 16));
                return (int)value;
            }
        }

        public Position CurrentPosition { get { return currentPosition; } }

        public Position CurrentStartPosition { get { return currentPosition; } }

        public Position CurrentEndPosition { get { return currentEndPosition; } }

        public List<ParseError> Errors { get { return errors; } }

        /// <summary>
        /// Moves past the expected token. Any other token is reported, and then tokens are skipped
        /// until one in follow (or the end of the text); that token is not consumed.
        /// </summary>
        public void Accept(Token expected, Set<Token> follow)
        {
            if (currentToken == expected)
            {
                next();
                return;
            }
            errors.Add(new UnexpectedTokenParseError(currentPosition, currentToken, expected));
            skipTo(follow);
        }

        /// <summary>
        /// Reports a token outside expected and skips to the next one inside it (or the end of the
        /// text). Consumes nothing when the current token is expected.
        /// </summary>
        public void Check(Set<Token> expected)
        {
            if (expected.Contains(currentToken))
                return;
            errors.Add(new UnexpectedTokenParseError(currentPosition, currentToken, expected.Clone()));
            skipTo(expected);
        }

        public static string TokenToString(Token token)
        {
            return spellings[token];
        }

        private void skipTo(Set<Token> tokens)
        {
            while (currentToken != Token.Eof && !tokens.Contains(currentToken))
                next();
        }

        private char peek(int offset)
        {
            return index + offset < text.Length ? text[index + offset] : '\0';
        }

        private void advance()
        {
            if (text[index++] == '\n')
            {
                line++;
                column = 1;
            }
            else
                column++;
        }

        private void skipWhitespaceAndComments()
        {
            while (index < text.Length)
            {
                if (Char.IsWhiteSpace(peek(0)))
                    advance();
                else if (peek(0) == '/' && peek(1) == '/')
                    while (index < text.Length && peek(0) != '\n')
                        advance();
                else if (peek(0) == '/' && peek(1) == '*')
                {
                    advance();
                    advance();
                    while (index < text.Length && !(peek(0) == '*' && peek(1) == '/'))
                        advance();
                    if (index < text.Length)
                    {
                        advance();
                        advance();
                    }
                }
                else
                    return;
            }
        }

        private static bool isWordCharacter(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_';
        }

        private static bool isDigit(char c, int radix)
        {
            return radix == 16 ? Uri.IsHexDigit(c) : c >= '0' && c < '0' + radix;
        }

        private void next()
        {
            skipWhitespaceAndComments();
            currentPosition = new Position(fileName, line, column);
            int start = index;
            char c = peek(0);

            if (index >= text.Length)
                currentToken = Token.Eof;
            else if (Char.IsLetter(c) || c == '_' || (c == '$' && Char.IsLetter(peek(1))))
            {
                do advance(); while (isWordCharacter(peek(0)));
                string word = text.Substring(start, index - start);
                if (!tokensBySpelling.TryGetValue(word, out currentToken))
                    currentToken = c == '$' ? Token.Nil : Token.Identifier;
            }
            else if (isDigit(c, 10))
            {
                // "0x" and "0b" start a hex or binary literal only when a digit of that radix follows.
                int radix = c != '0' ? 10 : Char.ToLower(peek(1)) == 'x' && isDigit(peek(2), 16) ? 16
                    : Char.ToLower(peek(1)) == 'b' && isDigit(peek(2), 2) ? 2 : 10;
                if (radix != 10)
                {
                    advance();
                    advance();
                }
                while (isDigit(peek(0), radix))
                    advance();
                currentToken = Token.Number;
            }
            else if (c == '"')
            {
                do advance(); while (index < text.Length && peek(0) != '"' && peek(0) != '\n');
                if (peek(0) == '"')
                    advance();
                else
                {
                    ErrorMessage message = new ErrorMessage("Newline in string starting at ");
                    message.AddPosition(currentPosition);
                    errors.Add(new ParseError(ParseErrorType.NewlineInString, message));
                }
                currentToken = Token.Str;
            }
            else if (index + 1 < text.Length && tokensBySpelling.ContainsKey(text.Substring(index, 2)))
            {
                currentToken = tokensBySpelling[text.Substring(index, 2)];
                advance();
                advance();
            }
            else
            {
                if (!tokensBySpelling.TryGetValue(c.ToString(), out currentToken))
                    currentToken = Token.Nil;
                advance();
            }

            currentString = text.Substring(start, index - start);
            if (currentToken == Token.Str)
                currentString = currentString.Substring(1).TrimEnd('"');
            else if (currentToken == Token.Number && !Char.IsLetter(currentString[currentString.Length > 1 ? 1 : 0]))
                currentString = currentString.TrimStart('0').PadLeft(1, '0');
            currentEndPosition = index > start ? new Position(fileName, line, column - 1) : currentPosition;
        }
    }
}
