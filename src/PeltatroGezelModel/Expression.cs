/*
 * Abstract base for expression-tree nodes. Each node reports its result width and signedness, can
 * be cloned independently, walked with a delegate, searched for its leaf expressions, and
 * verified. Expressions are created with no parent entity and carry source positions only when
 * built from source text.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public abstract class Expression : AbstractEntity<CommonEntity>, IVerifiable
    {
        private ExpressionType expressionType;

        public abstract int Width { get; }
        public abstract bool Signed { get; }

        public abstract void RecursivilyInvokeDelegate(
            ExpressionDelegate expressionDelegate, Expression parent, object parameter);

        /// <summary>
        /// Clone this expression to create a new, fully independent expression.
        /// </summary>
        /// <returns>A fully independent, exact clone of this expression.</returns>
        public abstract Expression Clone();
        public abstract void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions);
        public ExpressionType ExpressionType
        {
            get { return expressionType; }
            protected set { expressionType = value; }
        }

        /// <summary>
        /// The position-less constructor leaves both positions null, so error messages about such
        /// an expression have no source location.
        /// </summary>
        protected Expression(ExpressionType exprType)
            : base(null)
        {
            expressionType = exprType;
            startPosition = null;
            endPosition = null;
        }

        protected Expression(ExpressionType exprType, Position startPosition, Position endPosition)
            : base(null)
        {
            expressionType = exprType;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }

        #region IVerifiable Members
        public abstract void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments);
        #endregion
    }
}
