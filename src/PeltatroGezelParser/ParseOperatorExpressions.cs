/*
 * Parses the operator levels of an expression by recursive descent, from relational operators down
 * through shift, additive, multiplicative, cast, unary and postfix levels to primary operands.
 * Each level parses its operands by calling the next tighter level, and parentheses call
 * ParseExpression to start again at the top. Every Parse takes a follow set and the shared
 * Tokenizer, and widens follow with its own tokens before calling down, so that Check and Accept
 * recover only up to a token that this level or an enclosing one can continue at. The binary
 * levels loop while one of their operators appears, building left-leaning BinaryExpression trees.
 * A missing primary operand is recorded in the tokenizer's Errors, and a constant "0" is returned
 * in its place.
 */
using System;
using System.Diagnostics;

using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Math;

namespace Peltatro.Gezel.Parser {
   /// <summary>
   /// Relational level: ==, !=, &lt;, &gt;, &lt;= and &gt;= all share one precedence, just above
   /// the shift level.
   /// </summary>
   public class ParseEqualsExpression {

      public static readonly Set<Token> First =
         new Set<Token>().
            Union(ParseShiftExpression.First);


      /// <summary>
      /// Groups left to right, so a &lt; b == c parses as (a &lt; b) == c; each operator's right
      /// operand is a shift expression.
      /// </summary>
      public static Expression Parse(Set<Token>follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParseEqualsExpression'", ConsoleColor.Red);

         Set<Token>relationals = new Set<Token> (new Token[]{
                                                              Token.Eq,
                                                              Token.Neq,
                                                              Token.Lt,
                                                              Token.Gt,
                                                              Token.Lte,
                                                              Token.Gte});

         // The tokens that can start a shift operand are added, so recovery around an operand
         // stops either at a relational operator or at the start of a next operand.
         relationals = relationals.Union(ParseShiftExpression.First);

         Expression left = ParseShiftExpression.Parse(follow.Union(relationals), t);

         Position pos =t.CurrentPosition;

         // After each operand, skips tokens until one in follow or the relational set appears, so
         // the operator tests below see a recoverable token.
         t.Check(follow.Union(relationals));

         // Each pass consumes one operator and its right operand and wraps the tree built so far:
         // for a == b != c the first pass gives Eq(a, b) and the second Neq(Eq(a, b), c). Every
         // node built by this call gets the same start position pos.
         while (true)
         {
            // Source span runs from the token after the first operand, not from its start, to the
            // end of the right operand.
            if (t.CurrentToken == Token.Eq)
            {
               // Accept gets the tokens that can begin a right operand, together with follow, as
               // its recovery set.
               t.Accept(Token.Eq,follow.Union(First));
               left = new BinaryExpression(ExpressionType.Eq, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Neq)
            {
               t.Accept(Token.Neq, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Neq, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Lt)
            {
               t.Accept(Token.Lt, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Lt, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Gt)
            {
               t.Accept(Token.Gt, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Gt, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Lte)
            {
               t.Accept(Token.Lte, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Lte, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Gte)
            {
               t.Accept(Token.Gte, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Gte, left, ParseShiftExpression.Parse(follow.Union(relationals),t),
                  pos,t.CurrentEndPosition);
            }
            else
               break;
            // Rechecks after the right operand, so the next test meets a relational operator or a
            // follow token; any token other than a relational operator ends the loop.
            t.Check(follow.Union(relationals));
         }

         ParserDebug.WriteLine ("Leaving 'ParseEqualsExpression'",ConsoleColor.Yellow);

         return left;
      }
   }
   /// <summary>
   /// Level for the shift operators Sla and Sra, between relational and additive operators;
   /// groups left to right like the other levels.
   /// </summary>
   public class ParseShiftExpression {

      public static readonly Set<Token> First =
         new Set<Token>().
            Union(ParseAddExpression.First);


      /// <summary>
      /// Parses an additive operand, then folds each following Sla or Sra and its additive operand
      /// into a ShiftLeft or ShiftRight node, so a Sla b Sra c gives ShiftRight(ShiftLeft(a, b),
      /// c).
      /// </summary>
      public static Expression Parse(Set<Token>follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParseShiftExpression'", ConsoleColor.Red);

         Set<Token>shifts = new Set<Token> (new Token[]{
                                                         Token.Sla,
                                                         Token.Sra});

         // The shift tokens are added to follow, so recovery inside the left operand stops at a
         // shift operator.
         Expression left = ParseAddExpression.Parse(follow.Union(shifts), t);

         // Taken after the left operand, so it is the position of the token that follows it, and
         // every node this call builds shares it.
         Position pos = t.CurrentPosition;
         // Skips to a shift operator or a follow token, so the loop below either continues or
         // stops at something its caller can use.
         t.Check(follow.Union (shifts));

         while (true)
         {
            if (t.CurrentToken == Token.Sla)
            {
               t.Accept(Token.Sla,follow.Union(First));
               // The end position is read after the right operand is parsed, so it covers the
               // whole right operand.
               left = new BinaryExpression(ExpressionType.ShiftLeft, left, ParseAddExpression.Parse(follow.Union(shifts),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Sra)
            {
               t.Accept(Token.Sra, follow.Union(First));
               left = new BinaryExpression(ExpressionType.ShiftRight, left, ParseAddExpression.Parse(follow.Union(shifts),t),
                  pos,t.CurrentEndPosition);
            }
            else
               break;
            t.Check(follow.Union (shifts));
         }

         ParserDebug.WriteLine("Leaving 'ParseShiftExpression'", ConsoleColor.Yellow);
         return left;
      }
   }

   /// <summary>
   /// Level for +, - and concatenation; groups left to right, so a - b - c becomes (a - b) - c.
   /// </summary>
   public class ParseAddExpression {

      public static readonly Set<Token> First =
         new Set<Token>().
            Union(ParseMulExpression.First);


      /// <summary>
      /// Each Add, Sub or Concat consumes one multiplicative operand. Because concatenation stores
      /// its operands reversed, a Concat b Concat c comes out as Concatenation(c, Concatenation(b,
      /// a)), whereas a - b + c gives Add(Sub(a, b), c).
      /// </summary>
      public static Expression Parse(Set<Token>follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParseAddExpression'", ConsoleColor.Red);

         Set<Token>adds = new Set<Token>(new Token[]{
                                                      Token.Add,
                                                      Token.Sub,
                                                      Token.Concat});

         // The additive tokens are added to follow, so recovery inside an operand stops at an
         // operator of this level.
         Expression left = ParseMulExpression.Parse(follow.Union(adds),t);

         // Read after the left operand, so every node of this level starts at the token after that
         // operand.
         Position pos = t.CurrentPosition;
         t.Check(follow.Union(adds));

         while (true)
         {
            if (t.CurrentToken == Token.Add)
            {
               // The operator's recovery set is the tokens that can start a multiplicative
               // operand, plus follow.
               t.Accept(Token.Add, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Add, left, ParseMulExpression.Parse(follow.Union(adds),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Sub)
            {
               t.Accept(Token.Sub, follow.Union(First));
               left = new BinaryExpression(ExpressionType.Sub, left, ParseMulExpression.Parse(follow.Union(adds),t),
                                 pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Concat)
            {
               t.Accept(Token.Concat, follow.Union(First));
               // Concatenation is the one operator here whose operands go into the node in reverse
               // order: the right operand is first and the left one second.
               left = new BinaryExpression(ExpressionType.Concatenation,
                     ParseMulExpression.Parse(follow.Union(adds),t), left,
                     pos,t.CurrentEndPosition);
            }
            else
               break;
            t.Check(follow.Union(adds));
         }

         ParserDebug.WriteLine("Leaving 'ParseAddExpression'", ConsoleColor.Yellow);
         return left;
      }
   }

   /// <summary>
   /// Level for *, / and %; groups left to right like the additive level.
   /// </summary>
   public class ParseMulExpression {

      public static readonly Set<Token> First =
         new Set<Token>().
            Union(ParseCastExpression.First);

      /// <summary>
      /// Cast operands are combined left to right, so a * b % c gives Mod(Mul(a, b), c).
      /// </summary>
      public static Expression Parse(Set<Token>follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParseMulExpression'", ConsoleColor.Red);

         Set<Token>muls = new Set<Token> (new Token[]{
                                                       Token.Mul,
                                                       Token.Mod,
                                                       Token.Div});

         // Operand start tokens are added so recovery inside an operand can stop at the next
         // operand.
         muls = muls.Union(First);

         Expression left = ParseCastExpression.Parse(follow.Union(muls),t);

         // Taken after the left operand, from the current token's start position, and shared by
         // every node this call builds.
         Position pos = t.CurrentStartPosition;

         t.Check(follow.Union(muls));

         while (true)
         {
            if (t.CurrentToken == Token.Mul)
            {
               // Here the operator's recovery set is muls, which already includes the tokens that
               // can begin a cast operand.
               t.Accept(Token.Mul, follow.Union(muls));
               left = new BinaryExpression(ExpressionType.Mul, left, ParseCastExpression.Parse(follow.Union(muls),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Div)
            {
               t.Accept(Token.Div, follow.Union(muls));
               left = new BinaryExpression(ExpressionType.Div, left, ParseCastExpression.Parse(follow.Union(muls),t),
                  pos,t.CurrentEndPosition);
            }
            else if (t.CurrentToken == Token.Mod)
            {
               t.Accept(Token.Mod, follow.Union(muls));
               left = new BinaryExpression(ExpressionType.Mod, left, ParseCastExpression.Parse(follow.Union(muls),t),
                  pos,t.CurrentEndPosition);
            }
            else
               break;
            t.Check(follow.Union(muls));
         }

         ParserDebug.WriteLine("Leaving 'ParseMulExpression'", ConsoleColor.Yellow);
         return left;
      }
   }


   /// <summary>
   /// Handles an opening parenthesis, which begins either a cast "(type) operand" or a
   /// parenthesized expression; the choice depends on whether the next token can start a signal
   /// type. Without a parenthesis the unary level is used.
   /// </summary>
   public class ParseCastExpression {

      public static readonly Set<Token> First =
         new Set<Token>(Token.LeftParenthesis).
            Union(ParseUnaryExpression.First);

      public static Expression Parse( Set<Token> follow, Tokenizer t )
      {
         ParserDebug.WriteLine("Entering 'ParseCastExpression'", ConsoleColor.Red);
         // Recovery set for the first check: both parentheses, the tokens that start a signal
         // type, the tokens that start a unary operand and this level's own start tokens.
         Set<Token>casts = new Set<Token>(new Token[]{
                                                       Token.LeftParenthesis,
                                                       Token.RightParenthesis});
         casts = casts.Union(ParseSignalType.First);
         casts = casts.Union(ParseUnaryExpression.First);

         casts = casts.Union(First);
         // Read before the check and before the parenthesis is consumed, so a cast's span starts
         // at its opening parenthesis.
         Position pos = t.CurrentPosition;
         t.Check(follow.Union(casts));

         // From here on, an opening parenthesis is no longer a recovery point for the steps below.
         casts.Remove( Token.LeftParenthesis );
         if ( t.CurrentToken == Token.LeftParenthesis )
         {
            casts.Remove( Token.LeftParenthesis );
            t.Accept(Token.LeftParenthesis, follow.Union(casts));
            t.Check(follow.Union(casts));
            // A signal type after the parenthesis makes this a cast; anything else is read as a
            // parenthesized expression.
            if ( ParseSignalType.First.Contains( t.CurrentToken ) )
            {
               // Tokens are dropped from casts as each part of the cast is passed, so later
               // recovery does not stop at a part that is already behind.
               casts.Remove ( ParseSignalType.First );
               SignalTypeInfo type = ParseSignalType.Parse(follow.Union(casts),t);
               casts.Remove ( Token.RightParenthesis );
               t.Accept(Token.RightParenthesis, follow.Union(casts));
               casts.Remove ( First );
               // The cast operand is parsed at this same level, so casts can nest, as in (t1)(t2)
               // x, and a cast also applies to a unary operand such as -x.
               Expression e = Parse( follow, t );
               ParserDebug.WriteLine("Leaving 'ParseCastExpression'", ConsoleColor.Yellow);
               // Width and signedness come from the parsed type; the node spans from the opening
               // parenthesis to the end of the operand.
               return new CastExpression(type.Width,type.Signed, e, pos,t.CurrentEndPosition);
            }
            else
            {
               // A parenthesized expression starts again at the top level and is returned without
               // a node of its own; the closing parenthesis is added to follow, so recovery inside
               // stops there.
               Expression e = ParseExpression.Parse(follow.Union(Token.RightParenthesis),t);
               t.Accept(Token.RightParenthesis, follow);
               ParserDebug.WriteLine("Leaving 'ParseCastExpression'", ConsoleColor.Yellow);
               return e;
            }
         }
         
         ParserDebug.WriteLine("Leaving 'ParseCastExpression'", ConsoleColor.Yellow);
         // No opening parenthesis, so the operand is a unary expression.
         return ParseUnaryExpression.Parse( follow, t );
      }
   }


   /// <summary>
   /// Prefix level: a minus or Not followed by a cast operand, or else a postfix expression.
   /// </summary>
   public class ParseUnaryExpression {

      public static readonly Set<Token> First =
         new Set<Token>(new Token[]{
                                     Token.Sub,
                                     Token.Not}).
            Union(ParsePostFixExpression.First);

      public static Expression Parse(Set<Token> follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParseUnaryExpression'", ConsoleColor.Red);
         // Recovery set for the check below; it pairs the sign tokens with the tokens that start a
         // postfix operand.
         Set<Token> unary = new Set<Token>(new Token[]{
                                                        Token.Sub,
                                                        Token.Add});
         unary = unary.Union(ParsePostFixExpression.First);
         // Read before the operator is consumed, so a unary node's span starts at the operator.
         Position pos = t.CurrentPosition;
         t.Check(follow.Union(unary));

         if (t.CurrentToken == Token.Sub)
         {
            t.Accept(Token.Sub, follow.Union(ParseCastExpression.First));
            ParserDebug.WriteLine("Leaving 'ParseUnaryExpression'", ConsoleColor.Yellow);
            // The operand is a cast expression, so the minus applies to forms such as -(x) and
            // -(type) y, and further prefix operators nest through it.
            Expression e = ParseCastExpression.Parse(follow, t);
            // A minus before an unsigned integer literal is folded into the literal, so "-5" and
            // "-0x5" give one leaf "-5", not a UnarySub node.
            if ( e.ExpressionType == ExpressionType.Constant && ((LeafExpression)e).Value[0] != '-' )
            {
               string val = new Integer(((LeafExpression)e).Value).ToDecimalString();
               return new LeafExpression(ExpressionType.Constant,"-"+val, pos, t.CurrentEndPosition );
            }  
            else
            {
               // A constant that already starts with a minus is not folded again: for two minus
               // tokens before 5, the inner call gives the leaf "-5" and the outer one wraps it as
               // UnarySub("-5").
               return new UnaryExpression(ExpressionType.UnarySub, e , pos, t.CurrentEndPosition );
            }
         }
         else if (t.CurrentToken == Token.Not)
         {
            // Not takes a cast operand just as minus does, but it is never folded into a literal.
            t.Accept(Token.Not, follow.Union(ParseCastExpression.First));
            ParserDebug.WriteLine("Leaving 'ParseUnaryExpression'", ConsoleColor.Yellow);
            return new UnaryExpression(ExpressionType.Not, ParseCastExpression.Parse(follow, t), 
               pos,t.CurrentEndPosition );
         }

         ParserDebug.WriteLine("Leaving 'ParseUnaryExpression'", ConsoleColor.Yellow);
         return ParsePostFixExpression.Parse(follow,t);
      }
   }

   /// <summary>
   /// Primary operand with at most one suffix: a bit range in brackets or an index in parentheses.
   /// </summary>
   public class ParsePostFixExpression {
      
      public static readonly Set<Token> First =
         new Set<Token>().
            Union(ParsePrimaryExpression.First);

      public static Expression Parse(Set<Token> follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParsePostFixExpression'", ConsoleColor.Red);
         Set<Token> postfix = new Set<Token>(new Token[]{
                                                          Token.LeftBracket,
                                                          Token.LeftParenthesis,
                                                          Token.RightBracket,
                                                          Token.RightParenthesis});
         postfix = postfix.Union(ParseConditionalExpression.First);
         postfix = postfix.Union(ParseRangeExpression.First);
         // The primary is parsed with the bracket and parenthesis tokens and the starts of ranges
         // and conditionals in follow, so recovery stops at a suffix or at its contents.
         Expression e =ParsePrimaryExpression.Parse(follow.Union(postfix), t);
         // Taken after the primary, so a suffix node's span starts at the token that follows it,
         // the opening bracket or parenthesis.
         Position pos = t.CurrentPosition;
         t.Check(follow.Union (postfix));
         // The opening tokens are dropped once passed, so recovery inside the suffix does not stop
         // at another opening token.
         postfix.Remove(new Token[]{
                                    Token.LeftBracket,
                                    Token.LeftParenthesis
                                   });

         // Only one suffix is parsed; the result is returned right after it.
         if (t.CurrentToken == Token.LeftBracket)
         {
            t.Accept(Token.LeftBracket, follow.Union(postfix));
            int upper;
            int lower;
            upper=lower=0;
            // Both bounds start at 0 and keep that value when a number is missing. For x[7:4] the
            // range parser sets upper to 7 and lower to 4; for x[3] both become 3.
            ParseRangeExpression.Parse(follow.Union(Token.RightBracket), t, ref lower, ref upper);
            t.Accept(Token.RightBracket, follow);
            ParserDebug.WriteLine("Leaving 'ParsePostFixExpression'", ConsoleColor.Yellow);
            return new RangeExpression((uint)lower, (uint)upper, e,pos,t.CurrentEndPosition);
         }
         else if (t.CurrentToken == Token.LeftParenthesis)
         {
            postfix.Remove(ParseRangeExpression.First);
            postfix.Remove(new Token[]{
                                        Token.LeftBracket,
                                        Token.RightBracket
                                       });
            t.Accept(Token.LeftParenthesis, follow.Union(postfix));
            postfix.Remove(ParseConditionalExpression.First);
            // The index is a full conditional expression; its closing parenthesis is accepted with
            // only follow as the recovery set.
            Expression expression =ParseConditionalExpression.Parse(follow.Union(postfix), t);
            t.Accept(Token.RightParenthesis, follow);
            return new IndexExpression(e, expression, pos,t.CurrentEndPosition);
         }
         
         ParserDebug.WriteLine("Leaving 'ParsePostFixExpression'", ConsoleColor.Yellow);
         return e;
      }
   }


   /// <summary>
   /// Bit range inside brackets: either a single number or "high:low".
   /// </summary>
   public class ParseRangeExpression {

      public static readonly Set<Token> First = new Set<Token>(Token.Number);

      /// <summary>
      /// Returns through from and to: the first number sets both, and a number after a colon then
      /// replaces from, so "7:4" gives to 7 and from 4, and "3" gives both 3. A bound whose number
      /// is missing is left as the caller set it.
      /// </summary>
      public static void Parse(Set<Token>follow, Tokenizer t, ref int from, ref int to)
      {
         ParserDebug.WriteLine("Entering 'ParseRangeExpression'", ConsoleColor.Red);
         Set<Token> range = new Set<Token>(new Token[]{
                                                        Token.Number,
                                                        Token.Colon});
         if ( t.CurrentToken == Token.Number )
         {
            to = t.CurrentInt;
            from  = t.CurrentInt;
         }
         // Accept is called whether or not a number is present; the value is read before it, while
         // the number is still the current token.
         t.Accept(Token.Number, follow.Union(range));
         t.Check(follow.Union(range));
         if (t.CurrentToken == Token.Colon)
         {
            // After the colon, a second colon is no longer a recovery point.
            range.Remove(Token.Colon);
            t.Accept(Token.Colon, follow.Union(range));
            if ( t.CurrentToken == Token.Number )
               from = t.CurrentInt;
            t.Accept(Token.Number, follow);
         }
         ParserDebug.WriteLine("Leaving 'ParseRangeExpression'", ConsoleColor.Yellow);
      }
   }

   /// <summary>
   /// Leaf level: an identifier, a number, or a parenthesized expression that starts again at the
   /// top level.
   /// </summary>
   public class ParsePrimaryExpression {
      public static readonly Set<Token> First = new Set<Token>(new Token[]{
                                                                           Token.Identifier,
                                                                           Token.Number,
                                                                           Token.LeftParenthesis});
      public static Expression Parse(Set<Token>follow, Tokenizer t)
      {
         ParserDebug.WriteLine("Entering 'ParsePrimaryExpression'", ConsoleColor.Red);
         Set<Token> primary = new Set<Token>(new Token[]{
                                                          Token.Identifier,
                                                          Token.Number,
                                                          Token.LeftParenthesis,
                                                          Token.RightParenthesis});
         // Skips to a token that can start a primary, to a closing parenthesis or to a follow
         // token before a case is chosen.
         t.Check(follow.Union(primary));
         Position pos = t.CurrentPosition;
         Debug.Assert( ! (pos == null));
         if (t.CurrentToken == Token.Identifier)
         {
            string val= t.CurrentString;
            t.Accept(Token.Identifier, follow);
            ParserDebug.WriteLine("Leaving 'ParsePrimaryExpression'", ConsoleColor.Yellow);
            return new LeafExpression(ExpressionType.Identifier, val, pos, t.CurrentEndPosition);
         }
         else if (t.CurrentToken == Token.Number)
         {
            // The number keeps its source spelling as the leaf value; the unary level reads that
            // spelling when it folds a leading minus.
            string val =t.CurrentString;
            t.Accept(Token.Number, follow);
            ParserDebug.WriteLine("Leaving 'ParsePrimaryExpression'", ConsoleColor.Yellow);
            return new LeafExpression(ExpressionType.Constant,val, pos,t.CurrentEndPosition);
         }
         else if (t.CurrentToken == Token.LeftParenthesis)
         {
            // Inside the parentheses, only the closing parenthesis is kept as an extra recovery
            // point.
            primary.Remove(new Token[]{
                                       Token.Identifier,
                                       Token.Number,
                                       Token.LeftParenthesis});
            t.Accept(Token.LeftParenthesis, follow.Union(primary));
            Expression e = ParseExpression.Parse(follow.Union(primary),t);
            t.Accept(Token.RightParenthesis, follow);
            ParserDebug.WriteLine("Leaving 'ParsePrimaryExpression'", ConsoleColor.Yellow);
            return e;
         }
         else
         {
            // No operand starts here, so an unexpected-token error listing the tokens that could
            // have continued is recorded, and nothing is consumed.
            t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(primary)));
         }
         ParserDebug.WriteLine("Leaving 'ParsePrimaryExpression'", ConsoleColor.Yellow);
         // A constant "0" with no positions is returned in place of the missing operand, so
         // callers always get an expression to build on.
         return new LeafExpression(ExpressionType.Constant,"0");
      }
   }

}
