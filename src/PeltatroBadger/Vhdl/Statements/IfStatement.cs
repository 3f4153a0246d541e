/*
 * Models a VHDL if statement with a condition, true and false statement lists and an optional
 * chained elsif. Resolve forces the condition to Boolean, wrapping a vector or single-bit
 * condition in a comparison, then resolves both lists and the chain. Write prints the chain as one
 * if/elsif/else block closed by a single end if.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Statements
{
	public
	class IfStatement : SequentialStatement, IStatementCollection
	{
		private Expression condition;
		private IfStatement elsIfStatement;
		private StatementCollection trueStatements;
		private StatementCollection falseStatements;

		/// <summary>
		/// Both lists start empty rather than null, so Resolve, Verify and Write can use them
		/// without checks.
		/// </summary>
		public IfStatement ()
		{
			this.falseStatements = new StatementCollection ();
			this.trueStatements = new StatementCollection ();
		}

		public Expression Condition
		{
			get
			{
				return this.condition;
			}
			set
			{
				this.condition = value;
			}
		}

		public IfStatement ElsIfStatement
		{
			get
			{
				return this.elsIfStatement;
			}
			set
			{
				this.elsIfStatement = value;
			}
		}

		public StatementCollection TrueStatements
		{
			get
			{
				return this.trueStatements;
			}
			set
			{
				this.trueStatements = value;
			}
		}

		public StatementCollection FalseStatements
		{
			get
			{
				return this.falseStatements;
			}
			set
			{
				this.falseStatements = value;
			}
		}

		public
		override void Resolve ( Entity entity, Process process, StatementCollection statements)
		{
			if (condition == null)
			{
				throw new NullReferenceException ("Condition not set for if-statement");
			}
			TypeSet conditionChoices = condition.GetPossibleTypes ();

			// Checked in this order, so a condition that could be Boolean is left as it is even if
			// it could also be a vector or std_logic.
			if (conditionChoices.Contains (Types.Types.Boolean))
			{
				// Only one candidate; boolean.
				// Resolve child nodes, this way we get input types resolved
				// before we resolve current type.
				condition.GetPossibleTypes ();
				// Select the boolean type
				condition.SetActualType ( entity, process, statements, Vhdl.Types.Types.CreateType (Types.Types.Boolean, 1, false));
			}
			else if (conditionChoices.Contains (Types.Types.StdLogicVector))
			{
				// A vector condition x is replaced by the comparison x > 0, built in the old
				// condition's container, and that comparison is resolved instead.
				condition = new BinaryExpression (
					condition.ParentContainer,
					BinaryOperators.GreaterThan,
					condition,
					new ConstantExpression (condition.ParentContainer, "0", new Integer (2), null),
					new Types.Boolean (),
					null
					);
				Debug.Assert (condition.GetPossibleTypes ().Contains (Types.Types.Boolean));
				// Resolve child nodes, this way we get input types resolved 
				// before we resolve current type.
				condition.GetPossibleTypes ();
				// Select the boolean type
				condition.SetActualType ( entity, process, statements, Vhdl.Types.Types.CreateType (Types.Types.Boolean, 1, false));
			}
			else if (conditionChoices.Contains (Types.Types.StdLogic))
			{
				// A std_logic condition s becomes s = '1', so only '1' selects the true branch.
				condition = new BinaryExpression (
					condition.ParentContainer,
					BinaryOperators.Equals,
					condition,
					new ConstantExpression (condition.ParentContainer, "'1'", new StdLogic (), null),
					new Types.Boolean (),
					null
					);
				Debug.Assert (condition.GetPossibleTypes ().Contains (Types.Types.Boolean));
				// Resolve child nodes, this way we get input types resolved 
				// before we resolve current type.
				condition.GetPossibleTypes ();
				// Select the boolean type
				condition.SetActualType ( entity, process, statements, Vhdl.Types.Types.CreateType (Types.Types.Boolean, 1, false));
			}

			else
			{
				throw new NotSupportedException ("If-statement condition is not boolean or std_logic");
			}

			// Each branch list is resolved as its own enclosing list, while the elsif gets the
			// list that holds this statement.
			trueStatements.Resolve ( entity, process, trueStatements);
			falseStatements.Resolve ( entity, process, falseStatements);
			if (elsIfStatement != null)
				elsIfStatement.Resolve ( entity, process, statements);
		}

		/// <summary>
		/// Verify all children elements and their interconnects.
		/// </summary>
		/// <param name="messages">A reference to the list holding all verification result objects.</param>
		public
		override void Verify (ref List<VerifyMessage> messages)
		{
			// The condition is not checked here; only nested statements and the chain are.
			trueStatements.Verify (ref messages);
			falseStatements.Verify (ref messages);
			if (elsIfStatement != null)
				elsIfStatement.Verify (ref messages);
		}

		public
		override void Write (IndentedTextWriter writer)
		{
			Write (writer, true);
		}

		public
		void Write (IndentedTextWriter writer, bool terminate)
		{
			writer.WriteLine ("if ({0}) then", condition.ToString ());
			writer.Indent++;
			trueStatements.Write (writer);
			writer.Indent--;

			if (elsIfStatement != null)
			{
				// "els" followed by the nested statement's "if (...) then" prints elsif on one
				// line, and passing false keeps the nested part from writing its own end if, so
				// one end if closes the whole chain.
				writer.Write ("els");
				elsIfStatement.Write (writer, false);
			}

			// The else keyword is left out entirely when there are no false statements.
			if (falseStatements.Count > 0)
			{
				writer.WriteLine ("else");
				writer.Indent++;
				falseStatements.Write (writer);
				writer.Indent--;
			}

			if (terminate)
				writer.WriteLine ("end if;");
		}
	}
}
