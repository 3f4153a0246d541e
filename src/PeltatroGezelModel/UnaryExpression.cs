/*
 * Represents a one-operand operation, either bitwise not or arithmetic negation, whose result
 * keeps its operand's width and sign. Every other member passes straight through to the single
 * child, and traversals visit this node before the child.
 */
using System;
using System.Collections.Generic;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class UnaryExpression : Expression
    {

        // Child attribute
        private Expression child;
        public Expression Child {
            get { return child; }
            protected set { child = value; }
        }

        public override bool Signed {
            get { return Child.Signed; }
        }

        public override int Width {
            get { return Child.Width; }
        }

        /// <summary>
        /// Meant for subclasses, which must assign Child through the protected setter before any
        /// width, sign, clone or traversal call.
        /// </summary>
        protected UnaryExpression(ExpressionType exprType) : base(exprType) {
            Child = null;
        }
        
        public UnaryExpression(ExpressionType exprType, Expression child) : base(exprType) {
            Child = child;
        }

        public UnaryExpression(ExpressionType exprType, Expression child, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition) {
            Child = child;
        }

        public override Expression Clone() {
            // The copy keeps the type and clones the child, and it is created without source
            // positions.
            return new UnaryExpression(ExpressionType, Child.Clone());
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            Child.GetDependentLeafExpressions(ref leafExpressions);
        }
        
        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            expressionDelegate.Invoke(this, parent, parameter);
            Child.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }

        public override string ToString() {
            // Only Not and UnarySub can be printed, as "~x" and "-x"; any other type throws, and
            // the message names that type.
            if (this.ExpressionType == ExpressionType.Not)
                return String.Format("~{0}", Child.ToString());
            else if (this.ExpressionType == ExpressionType.UnarySub)
                return String.Format("-{0}", Child.ToString());
            else {
                String msg = String.Format("Unexpected expression type '{0}'", this.ExpressionType.ToString());
                throw new NotImplementedException(msg);
            }
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            Child.Verify(ref errors, ref warnings, arguments);
        }

    }
}
