/*
 * Represents a conditional choice between two expressions, selected by a condition. Width and sign
 * depend only on the two branches and never on the condition. The three children are cloned,
 * traversed, collected and verified in the order condition, left, right.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class TernaryExpression : Expression
    {
        
        public readonly Expression Condition;
        public readonly Expression LeftChild;
        public readonly Expression RightChild;

        public override int Width {
            // An 8-bit branch and a 16-bit branch give 16 bits, whichever one the condition
            // selects.
            get { return System.Math.Max(LeftChild.Width, RightChild.Width); }
        }

        public override bool Signed {
            // The result is signed when either branch is signed.
            get { return LeftChild.Signed || RightChild.Signed; }
        }

        public TernaryExpression(Expression condition, Expression left, Expression right) : base(ExpressionType.Ternary) {
            Condition = condition;
            LeftChild = left;
            RightChild = right;
        }
        
        public TernaryExpression(Expression condition, Expression left, Expression right, Position startPosition, Position endPosition) : base(ExpressionType.Ternary, startPosition, endPosition) {
            Condition = condition;
            LeftChild = left;
            RightChild = right;
        }

        public override Expression Clone() {
            // Clones all three children; the copy is created without source positions.
            return new TernaryExpression(Condition.Clone(), LeftChild.Clone(), RightChild.Clone());
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            Condition.GetDependentLeafExpressions(ref leafExpressions);
            LeftChild.GetDependentLeafExpressions(ref leafExpressions);
            RightChild.GetDependentLeafExpressions(ref leafExpressions);
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            // Pre-order: this node comes first, then the condition, the left branch and the right
            // branch, each with this node as its parent.
            expressionDelegate.Invoke(this, parent, parameter);
            Condition.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
            LeftChild.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
            RightChild.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }

        public override string ToString() {
            // Operands are printed without parentheses; when a ternary is nested inside a binary
            // expression, BinaryExpression.ToString adds the parentheses around it.
            return String.Format("{0} ? {1} : {2}", Condition.ToString(), LeftChild.ToString(), RightChild.ToString());
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            Condition.Verify(ref errors, ref warnings, arguments);
            LeftChild.Verify(ref errors, ref warnings, arguments);
            RightChild.Verify(ref errors, ref warnings, arguments);
        }

    }
}
