/*
 * Builds a VHDL process named clock_division that toggles an inner clock signal on each rising
 * edge of an outer clock, so the inner clock runs at half the outer frequency; the edge test wraps
 * the toggle and the finished process is returned to the caller.
 */
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using System;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Predefined
{
	public
	class ClockDivisionProcess
	{
		public static Process Get(SystemEntity context, Signal outerClockSignal, Signal innerClockSignal)
		{
			Process process = new Process ("clock_division", context);
			// Only the outer clock is listed, since the process reacts solely to its edges.
			process.AddSignalToSensitivityList (outerClockSignal);

			// Toggle: an inner clock at '0' becomes '1', and any other value becomes '0'.
			IfStatement ifStatement = new IfStatement ();
			Expression conditionExpression = new BinaryExpression (
				process.Statements, 
				BinaryOperators.Equals,
				new SignalReferenceExpression (process, innerClockSignal),
				new ConstantExpression (process.Statements, "'0'", new StdLogic (), null),
				new StdLogic (),
				null
				);
			ifStatement.Condition = conditionExpression;

			SignalAssignmentStatement assignInnerClockHigh = new SignalAssignmentStatement (
				innerClockSignal,
				new ConstantExpression (ifStatement.TrueStatements, "'1'", new StdLogic (), null)
				);

			ifStatement.TrueStatements.Add (assignInnerClockHigh);

			SignalAssignmentStatement assignInnerClockLow = new SignalAssignmentStatement (
				innerClockSignal,
				new ConstantExpression (ifStatement.FalseStatements, "'0'", new StdLogic (), null)
				);

			ifStatement.FalseStatements.Add (assignInnerClockLow);

			// Next if statement.
			IfStatement edgeStatement = new IfStatement ();
			// The event attribute together with the outer clock equal to '1' forms the rising-edge
			// test.
			Expression eventCondition = new AttributeExpression (
				process,
				outerClockSignal.EventAttribute
				);
			Expression highCondition = new BinaryExpression (
				process.Statements, 
				BinaryOperators.Equals,
				new SignalReferenceExpression (process, outerClockSignal),
				new ConstantExpression (process.Statements, "'1'", new StdLogic (), null),
				new StdLogic (),
				null
				);
			Expression edgeCondition = new BinaryExpression (
				process.Statements,
				BinaryOperators.And,
				eventCondition,
				highCondition,
				new StdLogic (),
				null
				);

			edgeStatement.Condition = edgeCondition;

			// Nesting the toggle inside the edge test changes the inner clock once per rising
			// edge: starting from '0', outer edges 1, 2, 3, 4 give inner 1, 0, 1, 0, one inner
			// period per two outer periods.
			edgeStatement.TrueStatements.Add (ifStatement);

			process.Statements.Add (edgeStatement);
			return process;
		}
	}
}
