using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Expressions
{
    /// <summary>
    /// Applies a binary operator to two children and picks conversions for them from the
    /// operator's type maps (the signed maps when the GezelType is signed).
    /// </summary>
    public class BinaryExpression : Expression
    {
        private BinaryFunction @operator;
        private Expression left;
        private Expression right;
        private BinaryTypeResolver resolver;

        public BinaryExpression(IComponent parentContainer, BinaryFunction @operator, Expression left, Expression right,
            Type type, GezelType gezelType)
            : this(parentContainer, @operator, left, right, type, gezelType, null)
        {
        }

        public BinaryExpression(IComponent parentContainer, BinaryFunction @operator, Expression left, Expression right,
            Type type, GezelType gezelType, Peltatro.Gezel.Model.Expression source)
            : base(parentContainer, type, gezelType, source)
        {
            this.@operator = @operator;
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// Once resolved, the resolved type is the only possible one.
        /// </summary>
        public override TypeSet GetPossibleTypes()
        {
            if (resolved)
                return new TypeSet(Type);

            BinaryTypeMap[] maps = (GezelType != null && GezelType.Signed) ? @operator.SignedTypeMaps : @operator.UnsignedTypeMaps;
            resolver = new BinaryTypeResolver(left, right, this, maps);
            return resolver.ComputePossibleResultTypes();
        }

        /// <summary>
        /// Wraps each child in the conversions of the map chosen for type and resolves it. A second
        /// call with an equal type does nothing; a different type throws.
        /// </summary>
        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            if (resolved)
            {
                if (Type != type)
                    throw new TypeResolveException(string.Format("Expression '{0}' is already resolved to {1}", this, Type));
                return;
            }

            if (resolver == null)
                GetPossibleTypes();
            BinaryConversionResult conversions = resolver.GetConversions(type.TypeId);
            left = resolveChild(conversions.LeftConversions, left, entity, process, statements);
            right = resolveChild(conversions.RightConversions, right, entity, process, statements);
            Type = type;
            resolved = true;
        }

        private Expression resolveChild(TypeConversionResult conversion, Expression child,
            Entity entity, Process process, StatementCollection statements)
        {
            Expression converted = ConversionBuilder.ApplyConversion(conversion, ParentContainer, entity, process, child);
            converted.SetActualType(entity, process, statements, conversion.Conversions[conversion.Depth - 1]);
            return converted;
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            bool leftVerified = left.VerifyType(ref messages);
            bool rightVerified = right.VerifyType(ref messages);
            if (Type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(string.Format("no type set for binary expression '{0}'", this)));
                return false;
            }
            verified = true;
            return leftVerified && rightVerified;
        }

        /// <summary>
        /// Operators do not parenthesise, so the expression does: "(a + b)". std_logic_arith's "+"
        /// and "-" of a signed and an unsigned operand are one bit wider than both, so their result is
        /// cut back to the expression's width.
        /// </summary>
        public override string ToString()
        {
            string text = @operator.ToString(left.ToString(), right.ToString(), Type.Width);
            if ((@operator == BinaryOperators.Add || @operator == BinaryOperators.Sub) && left.Type.TypeId != right.Type.TypeId)
                return string.Format("conv_std_logic_vector({0}, {1})", text, Type.Width);
            return "(" + text + ")";
        }
    }
}
