/*
 * Represents a bit slice of a subexpression between two indices. The constructors order the bounds
 * so that From is never above To, which keeps Width positive and lets ToString print From first.
 * Sign comes from the sliced expression, while the width comes from the bounds alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class RangeExpression : Expression
    {
        
        public readonly Expression Child;
        public readonly uint From;
        public readonly uint To;

        public override int Width {
            // The range is inclusive, so equal bounds give one bit.
            get { return (int)(To - From) + 1; }
        }

        public override bool Signed {
            get { return Child.Signed; }
        }

        public RangeExpression(uint from, uint to, Expression child) : base(ExpressionType.Range) {
            Child = child;
            // Bounds may arrive in either order: (7, 4) and (4, 7) both store From 4 and To 7, a
            // width of 4 bits.
            From = System.Math.Min(from, to);
            To = System.Math.Max(to, from);
        }
        
        public RangeExpression(uint from, uint to, Expression child, Position startPosition, Position endPosition) : base(ExpressionType.Range, startPosition, endPosition) {
            Child = child;
            From = System.Math.Min(from, to);
            To = System.Math.Max(to, from);
        }

        public override Expression Clone() {
            // The copy keeps the normalized bounds and clones the child, and it is created without
            // source positions.
            return new RangeExpression(From, To, Child.Clone());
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
            // A single bit prints as x[3] and a wider slice as x[4:7].
            if (To != From)
                return String.Format("{0}[{1}:{2}]", Child.ToString(), From, To);
            else return String.Format("{0}[{1}]", Child.ToString(), From);
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            Child.Verify(ref errors, ref warnings, arguments);
        }
    }
}
