/*
 * Represents an explicit cast that forces a subexpression to a given width and signedness. The
 * width and sign are fixed at construction and reported whatever the child's own values are.
 * Cloning, traversal, dependency collection and verification pass straight through to the child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class CastExpression : Expression
    {

        public readonly Expression Child;

        private readonly bool signed;
        private readonly int width;

        public override bool Signed {
            get { return signed; }
        }

        public override int Width {
            get { return width; }
        }

        public CastExpression(int width, bool signed, Expression child) : base(ExpressionType.Cast) {
            Child = child;
            this.signed = signed;
            this.width = width;
        }

        public CastExpression(int width, bool signed, Expression child, Position startPosition, Position endPosition) : base(ExpressionType.Cast, startPosition, endPosition) {
            Child = child;
            this.signed = signed;
            this.width = width;
        }

        public override Expression Clone() {
            // The copy gets a cloned child with the same width and sign, and it is created without
            // source positions.
            return new CastExpression(width, signed, Child.Clone());
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            Child.GetDependentLeafExpressions(ref leafExpressions);
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            expressionDelegate(this, parent, parameter);
            Child.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }

        public override string ToString() {
            // Prints the cast prefix before the child, so a signed 8-bit cast of x gives
            // "(tc(8))x" and an unsigned one gives "(ns(8))x".
            return String.Format("({0}({1})){2}", signed ? "tc" : "ns", width, Child.ToString());
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            Child.Verify(ref errors, ref warnings, arguments);
        }

    }
}
