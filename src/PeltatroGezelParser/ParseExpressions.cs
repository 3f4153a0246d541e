/*
 * Turns the token stream into an expression tree by recursive descent, with one class per
 * precedence level. A statement list calls the semicolon statement parser, which calls the comma
 * list parser, then assignment, conditional, inclusive or, exclusive or and and, with
 * ParseEqualsExpression below that. Every Parse method takes the caller's follow set and the
 * shared Tokenizer, adds its own recovery tokens and passes the union downward, so tokens that
 * belong to an outer level can still stop an inner one. Each class exposes a First set built from
 * the level beneath it, and callers test the current token against these sets to pick a branch or
 * end a loop. Syntax errors are appended to t.Errors and parsing carries on.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser
{
	public static class ParseExpressionList
	{
		public static readonly Set<Token> First = ParseSemicolonExpression.First;

		/// <summary>
		/// Collects statements until the current token can no longer start one. Statements that
		/// come back as a ListExpression are flattened into this list, so "a, b; c;" yields one
		/// ListExpression of three items rather than a nested one.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			List<Expression> list = new List<Expression>();

			Set<Token> recovery = ParseSemicolonExpression.First;

			bool done = false;
			do
			{
				t.Check(follow.Union(recovery));
				if (ParseSemicolonExpression.First.Contains(t.CurrentToken))
				{
					Expression exp = ParseSemicolonExpression.Parse(follow.Union(recovery), t);
					if (exp is ListExpression)
					{
						ListExpression listExp = exp as ListExpression;
						list.AddRange(listExp.List);
					}
					else if (exp != null)
					{
						list.Add(exp);
					}
				}
				else
				{
					done = true;
				}
			} while (!done);

			// A single statement is returned unwrapped, and zero statements give an empty
			// ListExpression rather than null.
			if (list.Count == 1)
				return list[0];
			else
				return new ListExpression(list.ToArray());
		}
	}

	public static class ParseSemicolonExpression
	{
		public static readonly Set<Token> First = ParseExpression.First.Union(ParseDirective.First);

		/// <summary>
		/// Parses one expression or directive and its closing semicolon. Semicolon is added to the
		/// inner follow set so that the inner parse stops there.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			Set<Token> recovery = new Set<Token>(Token.Semicolon);
			t.Check(follow.Union(recovery).Union(First));
			if (ParseExpression.First.Contains(t.CurrentToken))
			{
				Expression exp = ParseExpression.Parse(follow.Union(Token.Semicolon), t);
				t.Accept(Token.Semicolon, follow);
				return exp;
			}
			else if (ParseDirective.First.Contains(t.CurrentToken))
			{
				Expression exp = ParseDirective.Parse(follow.Union(Token.Semicolon), t);
				t.Accept(Token.Semicolon, follow);
				return exp;
			}
			else
			{
				// Neither form can start here. The error lists the acceptable tokens, and the null
				// returned below is skipped by ParseExpressionList.
				t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(recovery)));
			}

			return null;
		}
	}

	public class ParseExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseAssignmentExpression.First);

		/// <summary>
		/// Parses comma-separated assignment expressions. Comma and the assignment starters form
		/// the recovery set, so a damaged item can resume at the next comma or the next item.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseExpression'", ConsoleColor.Red);

			List<Expression> list = new List<Expression>();

			Set<Token> recovery = new Set<Token>(Token.Comma);
			recovery = recovery.Union(ParseAssignmentExpression.First);

			bool done = false;
			do
			{
				Expression exp = ParseAssignmentExpression.Parse(follow.Union(recovery), t);
				// Null items are left out of the list.
				if (exp != null)
					list.Add(exp);

				t.Check(follow.Union(recovery));
				if (t.CurrentToken == Token.Comma)
				{
					t.Accept(Token.Comma, follow.Union(recovery));
				}
				else
				{
					done = true;
				}
			} while (!done);

			// As in ParseExpressionList, a single item is returned as itself rather than wrapped
			// in a list.
			if (list.Count == 1)
			{
				ParserDebug.WriteLine("Leaving 'ParseExpression'", ConsoleColor.Yellow);
				return list[0];
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseExpression'", ConsoleColor.Yellow);
				return new ListExpression(list.ToArray());
			}
		}
	}

	public class ParseAssignmentExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseConditionalExpression.First);

		/// <summary>
		/// Parses "left = right" with right recursion, so "a = b = c" becomes Assignment(a,
		/// Assignment(b, c)). The right side calls Parse again with only the caller's follow set.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseAssignmentExpression'", ConsoleColor.Red);

			Set<Token> recovery = new Set<Token>(Token.Assign);
			recovery = recovery.Union(ParseConditionalExpression.First);

			Expression left = ParseConditionalExpression.Parse(follow.Union(recovery), t);

			// This is read after the left operand has been consumed, so it is the position of the
			// token that follows the operand.
			Position startPosition = t.CurrentPosition;
			
			t.Check(follow.Union(recovery));
			if (t.CurrentToken == Token.Assign)
			{
				recovery.Remove(Token.Assign);
				t.Accept(Token.Assign, follow.Union(recovery));

				ParserDebug.WriteLine("Leaving 'ParseAssignmentExpression'", ConsoleColor.Yellow);
				// The end position is read after the right side has been parsed, so the node
				// reaches the last token of the whole chain.
				return new BinaryExpression(ExpressionType.Assignment, left, Parse(follow, t), startPosition, t.CurrentEndPosition);
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseAssignmentExpression'", ConsoleColor.Yellow);
				return left;
			}
		}
	}

	public class ParseConditionalExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseIorExpression.First);

		/// <summary>
		/// Parses "cond ? a : b". The middle part goes through ParseExpression, so it may itself be
		/// a comma list. The last part recurses into this method, so "p ? x : q ? y : z" nests to
		/// the right as Ternary(p, x, Ternary(q, y, z)).
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseConditionalExpression'", ConsoleColor.Red);

			Set<Token> recovery = new Set<Token>(Token.Quest, Token.Colon);
			Expression cond = ParseIorExpression.Parse(follow.Union(recovery), t);
			
			Position startPosition = t.CurrentPosition;
			
			t.Check(follow.Union(recovery));
			if (t.CurrentToken == Token.Quest)
			{
				recovery.Remove(Token.Quest);
				t.Accept(Token.Quest, follow.Union(recovery));
				// Colon and this level's First set are added to the follow set so that the middle
				// expression stops at the colon.
				Expression left = ParseExpression.Parse(follow.Union(Token.Colon).Union(First), t);

				t.Accept(Token.Colon, follow);
				ParserDebug.WriteLine("Leaving 'ParseConditionalExpression'", ConsoleColor.Yellow);
				return new TernaryExpression(cond, left, Parse(follow, t), startPosition, t.CurrentEndPosition);
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseConditionalExpression'", ConsoleColor.Yellow);
				return cond;
			}
		}
	}

	public class ParseIorExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseXorExpression.First);

		/// <summary>
		/// Builds Ior chains right-recursively, so "a Ior b Ior c" gives Ior(a, Ior(b, c)).
		/// Operands come from ParseXorExpression, so Xor binds tighter than Ior.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseIorExpression'", ConsoleColor.Red);

			Set<Token> recovery = new Set<Token>(Token.Ior);
			recovery = recovery.Union(ParseXorExpression.First);

			Expression left = ParseXorExpression.Parse(follow.Union(recovery), t);

			Position startPosition = t.CurrentPosition;
			
			t.Check(follow.Union(recovery));
			if (t.CurrentToken == Token.Ior)
			{
				recovery.Remove(Token.Ior);
				t.Accept(Token.Ior, follow.Union(recovery));

				ParserDebug.WriteLine("Leaving 'ParseIorExpression'", ConsoleColor.Yellow);
				return new BinaryExpression(ExpressionType.Ior, left, Parse(follow, t), startPosition, t.CurrentEndPosition);
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseIorExpression'", ConsoleColor.Yellow);
				return left;
			}
		}
	}

	public class ParseXorExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseAndExpression.First);

		/// <summary>
		/// This is the same shape as the Ior level, one step down. Operands come from
		/// ParseAndExpression, and chains nest to the right.
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseXorExpression'", ConsoleColor.Red);

			Set<Token> recovery = new Set<Token>(Token.Xor);
			recovery = recovery.Union(ParseAndExpression.First);

			Expression left = ParseAndExpression.Parse(follow.Union(recovery), t);

			Position startPosition = t.CurrentPosition;

			t.Check(follow.Union(recovery));
			if (t.CurrentToken == Token.Xor)
			{
				recovery.Remove(Token.Xor);
				t.Accept(Token.Xor, follow.Union(recovery));

				ParserDebug.WriteLine("Leaving 'ParseXorExpression'", ConsoleColor.Yellow);
				return new BinaryExpression(ExpressionType.Xor, left, Parse(follow, t), startPosition, t.CurrentEndPosition);
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseXorExpression'", ConsoleColor.Yellow);
				return left;
			}
		}
	}

	public class ParseAndExpression
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseEqualsExpression.First);

		/// <summary>
		/// Operands come from ParseEqualsExpression, so equality binds tighter than And, and "a And
		/// b And c" gives And(a, And(b, c)).
		/// </summary>
		public static Expression Parse(Set<Token> follow, Tokenizer t)
		{
			ParserDebug.WriteLine("Entering 'ParseAndExpression'", ConsoleColor.Red);

			Set<Token> recovery = new Set<Token>(Token.And);
			recovery = recovery.Union(ParseEqualsExpression.First);

			Expression left = ParseEqualsExpression.Parse(follow.Union(recovery), t);

			Position startPosition = t.CurrentPosition;

			t.Check(follow.Union(recovery));
			if (t.CurrentToken == Token.And)
			{
				recovery.Remove(Token.And);
				t.Accept(Token.And, follow.Union(recovery));

				ParserDebug.WriteLine("Leaving 'ParseAndExpression'", ConsoleColor.Yellow);
				return new BinaryExpression(ExpressionType.And, left, Parse(follow, t), startPosition, t.CurrentEndPosition);
			}
			else
			{
				ParserDebug.WriteLine("Leaving 'ParseAndExpression'", ConsoleColor.Yellow);
				return left;
			}
		}
	}
}
