/*
 * Represents simulator directives such as $display and $finish as expression nodes, optionally
 * carrying argument expressions. Arguments stay null for directives built without them, and leaf
 * collection, cloning and delegate walks test for null before descending. Width and Signed throw
 * because a directive yields no typed value. ToString spells each directive as written in source,
 * and Verify checks only the arguments of $display.
 */
using System;
using System.Collections.Generic;

namespace Peltatro.Gezel.Model
{
	public class DirectiveExpression : Expression
	{
		/// <summary>
		/// Null rather than empty for directives built without arguments, so readers must test for
		/// null before iterating.
		/// </summary>
		public readonly Expression[] Arguments;

		/// <summary>
		/// Constructor for directives with arguments - such as $display()
		/// </summary>
		public DirectiveExpression(ExpressionType exprType, Expression[] arguments) : base(exprType)
		{
			this.Arguments = arguments;
		}

		public DirectiveExpression(ExpressionType exprType, Expression[] arguments, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition)
		{
			this.Arguments = arguments;
		}
		
		/// <summary>
		/// Constructor for directives without arguments - such as $finish.
		/// </summary>
		public DirectiveExpression(ExpressionType exprType) : base(exprType)
		{
			this.Arguments = null;
		}
		
		public DirectiveExpression(ExpressionType exprType, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition)
		{
			this.Arguments = null;
		}
		
		public override bool Signed
		{
			get { throw new NotSupportedException();}
		}

		public override int Width
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Appends the leaves of each argument in order; an argument-less directive adds nothing.
		/// </summary>
		public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions)
		{
			if (Arguments != null)
				foreach (Expression expr in this.Arguments)
					expr.GetDependentLeafExpressions(ref leafExpressions);
		}

		/// <summary>
		/// Deep-copies every argument; the copy is built with a position-less constructor, so it
		/// carries no start or end position.
		/// </summary>
		public override Expression Clone()
		{
			if (Arguments != null)
			{
				List<Expression> arguments = new List<Expression>();
				foreach (Expression expr in Arguments)
					arguments.Add(expr.Clone());
				return new DirectiveExpression(this.ExpressionType, arguments.ToArray());
			}
			else
				return new DirectiveExpression(this.ExpressionType);
		}

		/// <summary>
		/// Pre-order walk: the delegate sees this node first, then each argument with this node
		/// passed as its parent.
		/// </summary>
		public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
		{
			expressionDelegate(this, parent, parameter);
			if (Arguments != null)
				foreach (Expression expression in Arguments)
					expression.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
		}

		public override string ToString()
		{
			switch (ExpressionType)
			{
				case ExpressionType.DisplayDirective:
					// The cast lets String.Join format each argument through ToString; arguments a
					// and b give "$display(a, b)", and a null array gives "$display()".
					return "$display(" + String.Join(", ", (object[])Arguments ?? new object[0]) + ")";
				
				case ExpressionType.FinishDirective:
					return "$finish";

				case ExpressionType.CycleDirective:
					return "$cycle";

				case ExpressionType.HexDirective:
					return "$hex";

				case ExpressionType.DecDirective:
					return "$dec";

				case ExpressionType.BinDirective:
					return "$bin";

				case ExpressionType.SfgDirective:
					return "$sfg";

				case ExpressionType.DatapathDirective:
					return "$dp";

				// Any expression type outside the directive members has no directive spelling.
				default:
					throw new NotImplementedException();
			}
		}

		public override void Verify(ref List<Errors.VerificationError> errors, ref List<Errors.VerificationWarning> warnings, params object[] arguments)
		{
			// Only $display arguments are verified, with the caller's extra arguments passed
			// through unchanged.
			if(ExpressionType == ExpressionType.DisplayDirective)
				foreach (Expression arg in Arguments)
					arg.Verify(ref errors, ref warnings, arguments);
		}
	}
}
