/*
 * Represents a list of expressions and treats it as one operand: the list is signed if any element
 * is signed, and it is as wide as its widest element. Cloning, traversal, dependency collection
 * and verification visit the elements in array order.
 */
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class ListExpression : Expression
    {
        public readonly Expression[] List;
        public ListExpression(Expression[] list) : base(ExpressionType.List) {
            List = list;
        }

        public ListExpression(Expression[] list, Position startPosition, Position endPosition) : base(ExpressionType.List, startPosition, endPosition) {
            List = list;
        }

        public override Expression Clone() {
            List<Expression> cloneList = new List<Expression>();
            foreach (Expression child in List)
                cloneList.Add(child.Clone());
            // The copy clones every element but is created without source positions.
            return new ListExpression(cloneList.ToArray());
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            foreach (Expression child in List)
                child.GetDependentLeafExpressions(ref leafExpressions);
        }

        public override bool Signed {
            get {
                // An empty list is unsigned.
                foreach (Expression child in List)
                    if (child.Signed) return true;
                return false;
            }
        }

        public override int Width {
            get {
                // Takes the maximum of the element widths, so elements of 4, 12 and 8 bits give
                // 12; an empty list has width 0.
                int width = 0;
                foreach (Expression child in List)
                    width = width < child.Width ? child.Width : width;
                return width;
            }
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            // The list node itself is visited before its elements, and each element receives the
            // list as its parent.
            expressionDelegate.Invoke(this, parent, parameter);
            foreach (Expression child in List)
                child.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            foreach (Expression child in List)
                child.Verify(ref errors, ref warnings, arguments);
        }
    }
}
