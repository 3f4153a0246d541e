/*
 * Wraps a child expression in a VHDL type conversion whose result type is fixed when it is built.
 * The constructor picks the conversion operator from the target's type id and sets this node's
 * type to match; during resolution the node reports and takes only the target type, while the
 * child is pinned to the source type.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Operators.Unary;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
	public
	class ConversionExpression : UnaryExpression
	{
		private Types.Type target, from;

		public ConversionExpression (IComponent parentContainer, Expression child, Types.Type from, Types.Type target)
			: base (parentContainer, child, target, null)
		{
			this.target = target;
			this.from = from;

			if (target.TypeId == Types.Types.Character)
			{
				Operator = new CharacterConversion ();
				Type = new Types.Boolean ();
			}
			else if (target.TypeId == Types.Types.Boolean)
			{
				throw new NotImplementedException ();
			}
			else if (target.TypeId == Types.Types.Signed)
			{
				// Signed, Unsigned and StdLogicVector conversions carry the width and source type,
				// e.g. a width-8 Unsigned target gives UnsignedConversion(8, from) and type
				// Unsigned(8).
				Operator = new SignedConversion (target.Width, from);
				Type = new Signed (target.Width);
			}
			else if (target.TypeId == Types.Types.Unsigned)
			{
				Operator = new UnsignedConversion (target.Width, from);
				Type = new Unsigned (target.Width);
			}
			else if (target.TypeId == Types.Types.Integer)
			{
				Operator = new IntegerConversion ();
				Type = new Integer (target.Width);
			}
			else if (target.TypeId == Types.Types.StdLogic)
			{
				throw new NotImplementedException ();
			}
			else if (target.TypeId == Types.Types.StdLogicVector)
			{
				Operator = new StdLogicVectorConversion (target.Width, from);
				Type = new StdLogicVector (target.Width);
			}
			else
			{
				throw new NotSupportedException ();
			}
		}

		public
		override TypeSet GetPossibleTypes ()
		{
			// The child's candidates are computed and discarded; this node offers only the target.
			Expression.GetPossibleTypes ();

			return new TypeSet (target);
		}

		public override void SetActualType(Entity entity, Process process, StatementCollection statements,  Types.Type type)
		{
			// The type argument is ignored, so resolution never moves either endpoint of the
			// conversion.
			Expression.SetActualType(entity, process, statements, from);
			this.Type = target;
		}
	}
}
