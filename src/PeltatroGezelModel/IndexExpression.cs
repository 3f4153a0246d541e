/*
 * Represents an indexed access written as name(index), with two child expressions: the identifier
 * and the index. Cloning, leaf collection, delegate traversal and verification are passed on to
 * both children. Width and sign come only from the entity that the identifier resolves to, so
 * Verify must run before either is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// Indexed access, printed as name(index). Width and sign are those of the entity that
    /// Identifier refers to.
    /// </summary>
    public class IndexExpression : Expression
    {

        // Identifier attribute
        private Expression identifier;
        public Expression Identifier {
            get { return identifier; }
            protected set { identifier = value; }
        }

        // IndexExpr attribute
        private Expression indexExpr;
        public Expression IndexExpr {
            get { return indexExpr; }
            protected set { indexExpr = value; }
        }

        public override bool Signed {
            // Requires Identifier to be a LeafExpression that Verify has already resolved;
            // otherwise this throws.
            get { return (Identifier as LeafExpression).ReferencedEntity.Signed; }
        }

        /// <summary>
        /// This has the same precondition as Signed. The index never changes the width, so
        /// mem(addr) is as wide as mem itself.
        /// </summary>
        public override int Width {
            get { return (Identifier as LeafExpression).ReferencedEntity.Width; }
        }

        /// <summary>
        /// Both children start null here, so they must be set through the protected setters before
        /// any other member is used.
        /// </summary>
        protected IndexExpression() : base(ExpressionType.Index) {
            Identifier = null;
            IndexExpr = null;
        }
        
        public IndexExpression(Expression identifier, Expression indexExpr) : base(ExpressionType.Index) {
            Identifier = identifier;
            IndexExpr = indexExpr;
        }

        public IndexExpression(Expression identifier, Expression indexExpr, Position startPosition, Position endPosition) : base(ExpressionType.Index, startPosition, endPosition) {
            Identifier = identifier;
            IndexExpr = indexExpr;
        }

        public override Expression Clone() {
            // This is a deep copy. Leaf clones do not keep their resolved entity, so the copy must
            // be verified again before Width or Signed is read.
            return new IndexExpression(Identifier.Clone(), IndexExpr.Clone(), startPosition, endPosition);
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            // Identifier leaves are appended before index leaves, so mem(addr) adds [mem, addr] to
            // the list.
            Identifier.GetDependentLeafExpressions(ref leafExpressions);
            IndexExpr.GetDependentLeafExpressions(ref leafExpressions);
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            // The traversal is pre-order: this node is visited first, then the identifier and then
            // the index, each with this node as its parent.
            expressionDelegate(this, parent, parameter);
            identifier.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
            indexExpr.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }

        public override string ToString() {
            return String.Format("{0}({1})", Identifier, IndexExpr.ToString());
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            // The index is verified before the identifier that Width and Signed depend on.
            IndexExpr.Verify(ref errors, ref warnings, arguments);
            Identifier.Verify(ref errors, ref warnings, arguments);
        }
    }
}
