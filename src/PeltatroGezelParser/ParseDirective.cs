/*
 * Recursive-descent routines for simulator directives: a finish directive, or a display directive
 * whose parenthesized, comma-separated element list holds strings, format and state directives, or
 * conditional expressions. Each routine checks or accepts tokens against the caller's follow set
 * united with the tokens it still expects, so recovery stops where parsing can resume.
 * ParseDirective dispatches on the current token. Each element becomes a LeafExpression, a
 * DirectiveExpression or the conditional parser's result, and the display directive wraps them
 * with the span from its keyword to its closing parenthesis.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
	public static class ParseDirective
	{
		public static Expression Parse (Set<Token> follow, Tokenizer t)
		{
			Set<Token> local = new Set<Token> ().
				Union (ParseFinishDirective.First).Union (ParseDisplayDirective.First);;
			// The check runs against follow plus both directive FIRST sets before dispatch. Any
			// current token outside the finish FIRST set, including one left after recovery, is
			// passed to the display parser.
			t.Check (follow.Union (local));
			if (ParseFinishDirective.First.Contains (t.CurrentToken)) {
				return ParseFinishDirective.Parse (follow, t);
			} else {
				return ParseDisplayDirective.Parse (follow, t);

			}
		}

		public static readonly  Set<Token> First = new Set<Token> ().
			Union (ParseFinishDirective.First).Union (ParseDisplayDirective.First);
	}

	public class ParseFinishDirective
	{
		public static Expression Parse (Set<Token> follow, Tokenizer t)
		{
			// Positions are read before Accept, so they belong to the finish directive.
			Expression result = new DirectiveExpression (ExpressionType.FinishDirective,
			                                             t.CurrentStartPosition,
			                                             t.CurrentEndPosition);
			t.Accept (Token.FinishDirective, follow);
			return result;
		}
		public static readonly  Set<Token> First = new Set<Token> (Token.FinishDirective);

	}


	public class ParseDisplayDirective
	{
		public static Expression Parse (Set<Token> follow, Tokenizer t)
		{
            // {display , '(', display element list, ')', FOLLOW }
            Set<Token> local = new Set<Token>(Token.LeftParenthesis, Token.RightParenthesis);
            local = local.Union(ParseDisplayElementList.First);
            // The start position is read before the display keyword is consumed, so the span
            // begins at the keyword.
            Position startPosition = t.CurrentStartPosition;
            t.Accept(Token.Display, follow.Union(local));
            // Each Remove shrinks the recovery set as parsing moves past a token, so the set holds
            // only what can still appear later in this rule.
            local.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(local));
            local.Remove(ParseDisplayElementList.First);
            Expression[] expressions =
                ParseDisplayElementList.Parse(follow.Union(local), t);
            // The end position is read while the closing parenthesis is current, so the span ends
            // at it.
            Position endPosition = t.CurrentEndPosition;
            // The closing parenthesis is accepted against follow alone, because no part of this
            // rule follows it.
            t.Accept(Token.RightParenthesis, follow);
            return new DirectiveExpression(ExpressionType.DisplayDirective,
                                            expressions,
                                            startPosition,
                                            endPosition);
		}

		public static readonly  Set<Token> First = new Set<Token> (Token.Display);

	}
	
	public static class ParseDisplayElementList 
	{
	public static Expression[] Parse(Set<Token> follow,Tokenizer t)
        {
            // {display element, ',', FIRST(DISPLAY_ELEMENT_LIST'), FOLLOW }
            List<Expression> result = new List<Expression>();
            // follow + first(')') + first(',')
            Set<Token> local = new Set<Token>(Token.Comma);
            local = local.Union(ParseDisplayElement.First);
            bool exitLoop = false;
            // Each pass parses one element and then continues only on a comma. The first other
            // token ends the list, so 'a, b' yields two elements.
            do {
                result.Add(ParseDisplayElement.Parse(follow.Union(local), t));
                // On an unexpected token the element parser returns null, and nulls are dropped
                // here on every pass. For example, elements a, <bad>, b produce an array of two
                // expressions.
                List<Expression> filteredExpressions = new List<Expression>();
                foreach (Expression e in result) {
                    if (e != null)
                        filteredExpressions.Add(e);
                }
                result = filteredExpressions;
                t.Check(follow.Union(local));
                if (t.CurrentToken == Token.Comma) {
                    t.Accept(Token.Comma, follow.Union(local));
                } else 
                    exitLoop = true;
                 
            } while (!exitLoop);
            return result.ToArray();
        }
		public static readonly Set<Token> First = new Set<Token>() .
			Union(ParseDisplayElement.First);
	}

	public class ParseDisplayElement
	{
		/// <summary>
		/// A string becomes a leaf that carries its text. Each of the six directive keywords
		/// becomes a DirectiveExpression of its own type. Any other token in the conditional
		/// expression FIRST set goes to that parser.
		/// </summary>
		public static Expression Parse (Set<Token> follow, Tokenizer t)
		{
			t.Check (follow.Union (First));
			if (t.CurrentToken == Token.Str) {
				// Text and positions are read before Accept, because Accept moves past the current
				// token.
				Expression result = new LeafExpression (ExpressionType.Str,
				                                        t.CurrentString, 
				                                        t.CurrentStartPosition,
				                                        t.CurrentEndPosition);
				t.Accept (Token.Str, follow);
				return result;
			} else if (t.CurrentToken == Token.DpDirective) {
				Expression result = new DirectiveExpression (ExpressionType.DatapathDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.DpDirective, follow);
				return result;
			} else if (t.CurrentToken == Token.SfgDirective) {
				Expression result = new DirectiveExpression (ExpressionType.SfgDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.SfgDirective, follow);
				return result;
			} else if (t.CurrentToken == Token.Cycle) {
				Expression result = new DirectiveExpression (ExpressionType.CycleDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.Cycle, follow);
				return result;
			} else if (t.CurrentToken == Token.Hex) {
				Expression result = new DirectiveExpression (ExpressionType.HexDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.Hex, follow);
				return result;
			} else if (t.CurrentToken == Token.Bin) {
				Expression result = new DirectiveExpression (ExpressionType.BinDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.Bin, follow);
				return result;
			} else if (t.CurrentToken == Token.Dec) {
				Expression result = new DirectiveExpression (ExpressionType.DecDirective,
				                                             t.CurrentStartPosition,
				                                             t.CurrentEndPosition);
				t.Accept (Token.Dec, follow);
				return result;
			} else if (ParseConditionalExpression.First.Contains (t.CurrentToken)) {
				return ParseConditionalExpression.Parse (follow, t);
			} else {
				// The error is recorded and null is returned, which the list parser filters out.
				t.Errors.Add (new UnexpectedTokenParseError (t.CurrentPosition,
				                                             t.CurrentToken, follow));
				return null;
			}


		}

		/// <summary>
		/// No branch matches an identifier directly, so an identifier is parsed only if the
		/// conditional expression FIRST set contains it.
		/// </summary>
		public static readonly  Set<Token> First = new Set<Token> (Token.Str,
		                                                         Token.Identifier,
		                                                         Token.DpDirective,
		                                                         Token.SfgDirective,
		                                                         Token.Cycle,
		                                                 Token.Hex,
		                                                 Token.Bin,
		                                                 Token.Dec).Union (ParseConditionalExpression.First);
	}
}
