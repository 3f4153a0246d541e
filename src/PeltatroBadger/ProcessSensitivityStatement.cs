/*
 * Builds the if/elsif block that drives a clocked VHDL process. When the reset port equals '1',
 * the reset statements run. Otherwise, when the clock port has an event and equals '1', the clock
 * statements run. Every expression is created with the process's statement collection as its
 * parent container, so the process must exist before this is called.
 */
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger
{
    public class ProcessSensitivityStatement
    {
        public static IfStatement Get(RegisterEntity context, Process process, StatementCollection resetStatements,
                                      StatementCollection clockStatements)
        {
            IfStatement ifStatement = new IfStatement();
            SignalReferenceExpression resetCondition = new
                SignalReferenceExpression(process.Statements, context.ResetPort);
            ConstantExpression resetHighConstant = new ConstantExpression(process.Statements, "'1'",
                                                                          new StdLogic(), null);

            BinaryExpression resetLevelCondition = new BinaryExpression(process.Statements, BinaryOperators.Equals,
                                                                        resetCondition, resetHighConstant, new Boolean(), null);

            ifStatement.Condition = resetLevelCondition;
            // The elsif branch is a nested IfStatement reached through ElsIfStatement, and its
            // condition and body are filled in below.
            ifStatement.ElsIfStatement = new IfStatement();

            BinaryExpression clockCondition = new BinaryExpression(process.Statements, BinaryOperators.Equals,
                                                                   new SignalReferenceExpression(process.Statements, context.ClockPort),
                                                                   new ConstantExpression(process.Statements, "'1'", new StdLogic(), null),
                                                                   new Boolean(), null);
            // Clock'event combined with clock = '1' marks a rising edge. Reset is tested before
            // this edge condition, so reset takes priority and does not wait for a clock edge.
            AttributeExpression eventExpression = new AttributeExpression(process.Statements, context.ClockPort.EventAttribute);
            BinaryExpression eventTransitionCondition = new BinaryExpression(
                process.Statements,
                BinaryOperators.And,
                eventExpression,
                clockCondition,
                new Boolean(), null);
            ifStatement.ElsIfStatement.Condition = eventTransitionCondition;
            // The reset list becomes the outer if body and the clock list becomes the elsif body,
            // so swapping these two lines would clear registers on every clock edge.
            ifStatement.TrueStatements = resetStatements;
            ifStatement.ElsIfStatement.TrueStatements = clockStatements;
            return ifStatement;
        }


    }
}
