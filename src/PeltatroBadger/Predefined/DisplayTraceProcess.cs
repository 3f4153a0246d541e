/*
 * Generates a VHDL simulation process that zeroes a cycle counter while reset is high. On each
 * rising clock edge outside reset, it runs caller-supplied statements and then counts the cycle.
 * It also declares a text file opened for writing and a line variable for building output. Callers
 * append sequential statements through AddStatement after construction. Those statements go into
 * one collection that the constructor places inside the clock-edge branch.
 */
using System;
using System.IO;

using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Boolean = Peltatro.Badger.Vhdl.Types.Boolean;

namespace Peltatro.Badger.Predefined
{
	public class DisplayTraceProcess : Process
	{
		/// <summary>
		/// This collection is added as a single entry of the rising-edge branch; AddStatement
		/// appends to it.
		/// </summary>
		private StatementCollection statements;

		#region Public Methods

		public void AddStatement(SequentialStatement statement)
		{
			this.statements.Add(statement);
		}

		public DisplayTraceProcess(string name, string outfile, Entity parent, Signal reset, Signal clock)
			: base(name, parent)
		{
			this.statements = new StatementCollection();

			// cycles holds the number of clock edges handled since the last reset and starts at 0;
			// cur_line is a textio line variable for assembling text.
			VariableDeclaration cycles = new VariableDeclaration("cycles", "integer", "0");
			this.AddDeclarativeItem(cycles);

			VariableDeclaration cur_line = new VariableDeclaration("cur_line", "line");
			this.AddDeclarativeItem(cur_line);

			// Text file opened in write mode under the path given as outfile.
			FileDeclaration file = new FileDeclaration("display_file", FileDeclaration.FileType.Text, FileDeclaration.FileMode.Write, outfile);
			this.AddDeclarativeItem(file);

			IfStatement ifStatement = new IfStatement();
			// Reset is active high. While reset equals '1', the counter is set to 0 and the
			// process waits until reset equals '0'.
			ifStatement.Condition = new BinaryExpression(Statements,
				BinaryOperators.Equals,
				new SignalReferenceExpression(Statements, reset),
				new ConstantExpression(Statements, "1", new StdLogic(), null),
				new Boolean(), null);
			ifStatement.TrueStatements.Add(new BlackBoxStatement("cycles := 0;"));
			ifStatement.TrueStatements.Add(new WaitStatement(
				new BinaryExpression(ifStatement.TrueStatements,
				BinaryOperators.Equals,
				new SignalReferenceExpression(ifStatement.TrueStatements, reset),
				new ConstantExpression(ifStatement.TrueStatements, "0", new StdLogic(), null),
				new Boolean(), null)));

			ifStatement.ElsIfStatement = new IfStatement();
			// Rising clock edge, written as clock'event and clock = '1'. As the elsif branch, it
			// is reached only when reset is not '1'.
			ifStatement.ElsIfStatement.Condition = new BinaryExpression(Statements,
				BinaryOperators.And,
				new AttributeExpression(Statements, clock.EventAttribute),
				new BinaryExpression(Statements,
					BinaryOperators.Equals,
					new SignalReferenceExpression(Statements, clock),
					new ConstantExpression(Statements, "1", new StdLogic(), null),
					new Boolean(), null),
				new Boolean(), null);
			// Added statements run before the increment, so they see the number of the edge being
			// handled. For example, on the first edge after reset they see cycles = 0.
			ifStatement.ElsIfStatement.TrueStatements.Add(statements);
			ifStatement.ElsIfStatement.TrueStatements.Add(new BlackBoxStatement("cycles := cycles + 1;"));

			Statements.Add(ifStatement);
			// The process resumes on any clock event or when reset equals '1', then evaluates the
			// if chain again.
			Statements.Add(new WaitStatement(
				new BinaryExpression(Statements,
					BinaryOperators.Or,
					new AttributeExpression(Statements, clock.EventAttribute),
					new BinaryExpression(Statements,
						BinaryOperators.Equals,
						new SignalReferenceExpression(Statements, reset),
						new ConstantExpression(Statements, "1", new StdLogic(), null),
						new Boolean(), null),
					new Boolean(), null)));
		}

		#endregion
	}
}
