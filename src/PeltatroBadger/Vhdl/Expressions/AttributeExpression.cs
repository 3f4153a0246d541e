/*
 * Wraps an attribute as an expression whose type is fixed to the attribute's own type. It offers
 * only that type and refuses any other, and it prints as the parent name, an apostrophe, a space
 * and the attribute name.
 */
using System;
using Gezel = Peltatro.Gezel.Model;
 using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger.Vhdl.Expressions
{
	public class AttributeExpression : Expression
	{
        IAttribute attribute;

        public AttributeExpression(IComponent parentContainer, IAttribute attribute)
            : base(parentContainer, attribute.Type, null)
		{
            this.attribute = attribute;
        }

        /// <summary>
        /// Does the same as the first constructor but also passes the Gezel model expression on to
        /// the base.
        /// </summary>
        public AttributeExpression(IComponent parentContainer, IAttribute attribute,
            Gezel.Model.Expression expression)
            : base(parentContainer, attribute.Type, null, expression)
		{
            this.attribute = attribute;
		}

		public override TypeSet GetPossibleTypes()
		{
			return new TypeSet(attribute.Type);
		}

		public override void SetActualType(Entity entity, Process process, StatementCollection statements, Types.Type type)
		{
			// Only checks the requested type with Compare and stores nothing; a type that does not
			// match throws NotSupportedException.
			if (!type.Compare(attribute.Type))
			{
                string s = "SetActualType(): Unusable type";
                throw new NotSupportedException(s);
            }
		}

		public override String ToString()
		{
            return String.Format("{0}' {1}", attribute.ParentName, attribute.Name);
		}
	}
}
