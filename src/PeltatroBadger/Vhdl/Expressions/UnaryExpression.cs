/*
 * Applies a one-operand operator to a child expression and resolves types through a
 * UnaryTypeResolver built from the operator's type map. GetPossibleTypes must run before
 * SetActualType, because it creates the resolver that SetActualType reads; otherwise SetActualType
 * throws TypeResolveException. SetActualType then wraps the child in the conversions chosen for
 * the requested type id and resolves the child with the mapped child type at the requested width.
 */
using System;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class UnaryExpression : Expression
    {
        private Expression expression;
        private UnaryFunction @operator;
        /// <summary>
        /// Created by GetPossibleTypes and rebuilt on every call from the child's current candidate
        /// types.
        /// </summary>
        private UnaryTypeResolver resolver;

        public Expression Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        public UnaryFunction Operator
        {
            get { return @operator; }
            set 
            {
                @operator = value;
                if (value == null) throw new NullReferenceException();
            }
        }

        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            // Resolution happens once; repeating it with the same type returns early, and a
            // different type throws.
            if (resolved)
            {
                if (Type != type) throw new Exception();
                else return;
            }

            if (resolver == null) throw new TypeResolveException("GetPossibleTypes() not called");
            TypeSet set = resolver.ComputePossibleResultTypes();
            System.Diagnostics.Debug.Assert(set.Contains(type));

            // The conversion found for the result type id supplies both the wrapper for the child
            // and the child's type id; the width is taken from the requested type. E.g. with an
            // entry mapping a Signed child to a StdLogicVector result, an 8-bit StdLogicVector
            // request resolves the child as an 8-bit Signed.
            expression = ConversionBuilder.ApplyConversion(resolver.GetConversions(type.TypeId).ChildConversions, 
                ParentContainer, entity, process, expression);
            expression.SetActualType(entity, process, statements, Types.Types.CreateType(resolver.GetConversions(type.TypeId).Map.Child, type.Width));
            Type = type;
            resolved = true;
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            if (Type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(String.Format("no type set for unary expression '{0}'", ToString())));
                return false;
            }
            verified = true;
            return true;
        }

        public override TypeSet GetPossibleTypes()
        {
            TypeSet possibleTypes = expression.GetPossibleTypes();
            // An empty child set or an empty inferred set throws TypeResolveException, so callers
            // never receive an empty TypeSet.
            if (possibleTypes.IsEmpty()) throw new TypeResolveException("child type set is empty");
            resolver = new UnaryTypeResolver(possibleTypes, expression.GezelType, this.GezelType, @operator.TypeMap);
            TypeSet inferredTypes = resolver.ComputePossibleResultTypes();
            if (inferredTypes.IsEmpty()) throw new TypeResolveException("No possible types");
            return inferredTypes;
        }

        /// <summary>
        /// Leaves the operator unset; it must be given through the Operator setter before
        /// GetPossibleTypes or ToString, which both dereference it.
        /// </summary>
        protected UnaryExpression(IComponent parentContainer, Expression child, Type type, GezelType gezelType)
            : base(parentContainer, type, gezelType)
        {
            this.Expression = child;
        }

        public UnaryExpression(IComponent parentContainer, UnaryFunction @operator, Expression child, Type type, GezelType gezelType)
            : this(parentContainer, @operator, child, type, gezelType, null) { }

        public UnaryExpression(IComponent parentContainer, UnaryFunction @operator, Expression child, Type type, GezelType gezelType, Gezel.Model.Expression expr)
            : base(parentContainer, type, gezelType, expr)
        {
            this.@operator = @operator;
            this.Expression = child;
            // The check runs after the field is stored; a null operator makes construction throw.
            if (@operator == null) throw new NullReferenceException();
        }

        public override string ToString()
        {
            return @operator.ToString(expression.ToString());
        }
    }
}
