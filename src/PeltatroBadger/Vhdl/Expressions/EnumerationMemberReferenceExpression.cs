/*
 * Refers to one member of a literal-based enumeration type and prints as the bare member name. Its
 * only possible type is that enumeration, and verification passes once the enumeration has been
 * set as the actual type.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Collections.Generic;

using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
	public class EnumerationMemberReferenceExpression : Expression
	{
		private LitteralBasedEnumerationType enumType;
		private String member;
		
		public EnumerationMemberReferenceExpression(IComponent parentContainer, LitteralBasedEnumerationType enumType, String member)
			: base(parentContainer, enumType, null)
		{
			this.enumType = enumType;
			this.member = member;
			// The member must belong to the enumeration, but this is checked only in debug builds.
			Debug.Assert(enumType.ContainsMember(member));
		}

		public override bool VerifyType(ref System.Collections.Generic.List<VerifyMessage> messages)
		{
			// An undefined type means no actual type has been set yet; this fails without adding a
			// message.
			if (Type == Types.Types.Undefined)
				return false;

			if (Type != enumType)
			{
				messages.Add(new VerifyMessage("Wrong type set for enumeration member expression."));
				return false;
			}

			return true;
		}

		public override TypeSet GetPossibleTypes()
		{
			return new TypeSet(enumType);
		}

		public override void SetActualType(Entity entity, Process process, StatementCollection statements, Peltatro.Badger.Vhdl.Types.Type type)
		{
			// The check runs only in debug builds; in other builds any type is stored, and
			// VerifyType then reports the mismatch.
			System.Diagnostics.Debug.Assert(type == enumType);
			this.Type = type;
		}

		public override String ToString()
		{
			return member;
		}
	}
}
