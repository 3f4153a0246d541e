/*
 * Represents a VHDL aggregate that is written out as text: the SetAll form prints (others =>
 * value) and the Range form prints the to and from expressions around Downto. Both constructors
 * take the expression's type from the signal, so the signal must not be null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
	public
	class AggregateExpression : Expression
	{
		private AggregateAssociations association;
		private string value;
		private Signal signal;
		private Expression to, from;

		/// <summary>
		/// The value string is used only by the SetAll case and is printed as given, so "'0'"
		/// yields (others =&gt; '0').
		/// </summary>
		public AggregateExpression (IComponent parentContainer, AggregateAssociations association, Signal signal, string value)
			:
			base (parentContainer, signal.Type, signal.GezelType)
		{
			this.association = association;
			this.value = value;
			this.signal = signal;
		}

		/// <summary>
		/// A range aggregate; to and from are used only by the Range case.
		/// </summary>
		public AggregateExpression (IComponent parentContainer, Signal signal, Expression to, Expression from)
			:
			base (parentContainer, signal.Type, signal.GezelType)
		{
			this.association = AggregateAssociations.Range;
			this.signal = signal;
			this.to = to;
			this.from = from;
		}

		/// <summary>
		/// Stores whatever type the caller pushes down, with no check against the signal's type.
		/// </summary>
		public override void SetActualType(Entity entity, Process process, StatementCollection statements, Types.Type type)
		{
			Type = type;
		}

		public override TypeSet GetPossibleTypes ()
		{
			throw new NotSupportedException ("GetPossibleTypes(): Should not be called on AggregateExpression");
		}

		public override bool VerifyType ( ref List<VerifyMessage> messages )
		{
			throw new NotImplementedException ();
		}

		public override string ToString ()
		{
			switch (association)
			{
				case AggregateAssociations.Range:
					// With to printing 7 and from printing 0 this gives (7 Downto 0).
					return String.Format ("({0} Downto {1})", to.ToString (), from.ToString ());
				case AggregateAssociations.SetAll:
					return String.Format ("(others => {0})", value.ToString ());
				default:
					throw new NotImplementedException ();
			}
		}
	}
}
