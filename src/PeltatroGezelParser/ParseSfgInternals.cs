/*
 * Parses the body of an sfg. The body holds either an optional local sig or reg declaration ended
 * by a semicolon and then an expression list, or an expression list alone. The expression items
 * are added to sfg.Expressions, and an empty body adds nothing.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;

namespace Peltatro.Gezel.Parser
{
    public static class ParseSfgInternals
    {
        /// <summary>
        /// A body may start with an expression or with a local declaration keyword.
        /// </summary>
        public static readonly Set<Token> First =
            new Set<Token>().Union(ParseExpressionList.First)
                            .Union(ParseLocalSignalElement.First);

        public static void Parse(Set<Token> follow, Tokenizer t, SignalFlowGraph sfg)
        {
            ParserDebug.WriteLine("Entering 'ParseSfgInternals'", ConsoleColor.Red);

            Set<Token> SetFL = new Set<Token>(Token.Semicolon);
            SetFL = SetFL.Union(ParseExpressionList.First);
            SetFL = SetFL.Union(ParseLocalSignalElement.First);

            t.Check(follow.Union(SetFL));
            
            if (ParseLocalSignalElement.First.Contains(t.CurrentToken))
            {
                // Once the declaration is read, its keywords are no longer valid recovery points.
                SetFL.Remove(ParseLocalSignalElement.First);
                ParseLocalSignalElement.Parse(
                    follow.Union(SetFL),
                    t, sfg);

                SetFL.Remove(Token.Semicolon);
                t.Accept(Token.Semicolon, follow.Union(SetFL));

                // After a declaration, an expression list is always parsed next. A ListExpression
                // is flattened so that each item becomes its own entry, while any other result is
                // stored as one expression.
                Expression values = ParseExpressionList.Parse(follow.Union(SetFL), t);
                if (values is ListExpression)
                    sfg.Expressions.AddRange(((ListExpression)values).List);
                else
                    sfg.Expressions.Add(values);
            }
            else if (ParseExpressionList.First.Contains(t.CurrentToken))
            {
                // Same flattening as above, for a body with no local declaration.
                Expression values = ParseExpressionList.Parse(follow.Union(SetFL), t);
                if (values is ListExpression)
                    sfg.Expressions.AddRange(((ListExpression)values).List);
                else
                    sfg.Expressions.Add(values);
            }
            else
            {
                // Nothing Is ok.
            }

            ParserDebug.WriteLine("Leaving 'ParseSfgInternals'", ConsoleColor.Yellow);
        }
    }
}
