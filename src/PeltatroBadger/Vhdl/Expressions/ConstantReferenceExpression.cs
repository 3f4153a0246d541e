/*
 * Refers to a declared constant and hands every type question to that ConstantDeclaration:
 * possible types, choosing the actual type and verification. Resolving or verifying a reference
 * therefore acts on the declaration itself. The expression prints as the constant's name alone.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger;
using Peltatro.Badger.Vhdl.Operators.Unary;
using V = Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger.Vhdl.Expressions
{
	public class ConstantReferenceExpression
		: Expression
	{
		ConstantDeclaration constant;

		public ConstantDeclaration Constant
		{
			get
			{
				return constant;
			}
			set
			{
				constant = value;
			}
		}

		/// <summary>
		/// The base type and Gezel type are taken from the constant at construction.
		/// </summary>
		public ConstantReferenceExpression(
			IComponent parentContainer, ConstantDeclaration constant)
			: base(parentContainer, constant.Type, constant.GezelType)
		{
			this.constant = constant;
		}

		public override V.TypeSet GetPossibleTypes()
		{
			return constant.GetPossibleTypes();
		}

		public override void SetActualType(Entity entity, Process process, StatementCollection statements, V.Type type)
		{
			constant.SetActualType(entity, process, statements, type);
		}

		public override bool VerifyType(ref List<VerifyMessage> messages)
		{
			// Returns the declaration's own result and adds its messages to the same list.
			return constant.VerifyType(ref messages);
		}

		public override String ToString()
		{
					return constant.Name;
		}
	}
}
