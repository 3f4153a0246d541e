/*
 * Parses an fsm controller block: a header that names the controller and its datapath, then a
 * braced body of state declarations and '@' transitions. Each nested class handles one grammar
 * rule and exposes its First set. Each rule takes a follow set, built by its caller from the
 * caller's own follow set plus the tokens it still expects, and passes that set to the tokenizer's
 * Accept and Check calls. All rules read and advance the same Tokenizer and report problems by
 * adding them to its Errors list. States, the initial state, transitions and graph references are
 * written into one Controller, which is added to the parent model only after the whole block has
 * been read.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    public class ParseFsm
    {
        /// <summary>
        /// Only the Fsm keyword can begin this rule.
        /// </summary>
        public static readonly Set<Token> First = new Set<Token>(Token.Fsm);

        /// <summary>
        /// Each Accept gets the outer follow set plus the tokens still ahead in this rule. Each
        /// token is removed from localFollow once it has been consumed, so the recovery sets shrink
        /// as the header advances.
        /// </summary>
        public static void Parse(Set<Token> follow, Tokenizer t, Model.Model parent)
        {
            ParserDebug.WriteLine("Entering 'ParseFsm'", ConsoleColor.Red);

            // Starts with every header and brace token, plus the tokens that can start a body
            // element; the steps below remove them one by one.
            Set<Token> localFollow = new Set<Token>(Token.Identifier, Token.LeftParenthesis,
                                                        Token.RightParenthesis, Token.LeftBrace, Token.RightBrace);

            localFollow = localFollow.Union(ParseFsmDefinition.First);

            // Taken before the keyword is accepted, so the controller's span starts at the Fsm
            // token.
            Position startPosition = t.CurrentPosition;
            t.Accept(Token.Fsm, follow.Union(localFollow));
            // The name is captured before Accept consumes it. On a missing identifier it stays
            // null, as in the hardwired and sequencer rules.
            string controllerIdString = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;

            localFollow.Remove(Token.Identifier);
            t.Accept(Token.Identifier, follow.Union(localFollow));
            localFollow.Remove(Token.LeftParenthesis);
            t.Accept(Token.LeftParenthesis, follow.Union(localFollow));
            // Like the controller name, the datapath reference is read before its Accept and stays
            // null if the current token is not an identifier.
            string datapathRefString = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;
            t.Accept(Token.Identifier, follow.Union(localFollow));
            localFollow.Remove(Token.RightParenthesis);
            t.Accept(Token.RightParenthesis, follow.Union(localFollow));

            // The controller is created before its body is parsed because the body rules add
            // states, transitions and graph references to it directly; its end position is set
            // after the body.
            Controller controller = new Controller(parent, controllerIdString, startPosition, null);
            controller.DatapathRef = datapathRefString;
            controller.Type = Controller.ControllerType.FSM;

            localFollow.Remove(Token.LeftBrace);
            t.Accept(Token.LeftBrace, follow.Union(localFollow));
            // After this only RightBrace is left in localFollow, so the body parser is bounded by
            // the closing brace and the outer follow set.
            localFollow.Remove(ParseFsmDefinition.First);

            ParseFsmDefinition.Parse(follow.Union(localFollow), t, controller);

            // Read before the closing brace is accepted.
            controller.EndPosition = t.CurrentEndPosition;

            localFollow.Remove(Token.RightBrace);
            t.Accept(Token.RightBrace, follow);

            // A controller missing its name or datapath is parsed but never registered.
            if (controllerIdString != null && datapathRefString != null)
            {
                // The fsm and sequencer rules share parent.Controllers, so any two controllers
                // with the same name clash. The first one keeps the name, and the error receives
                // both controllers.
                if (parent.Controllers.ContainsKey(controllerIdString))
                {
                    t.Errors.Add(new DuplicateControllerNameParseError(controller, parent.Controllers[controllerIdString]));
                }
                else
                {
                    parent.Controllers.Add(controllerIdString, controller);
                }
            }

            ParserDebug.WriteLine("Leaving 'ParseFsm'", ConsoleColor.Yellow);
        }

        /// <summary>
        /// The body is zero or more elements. The loop ends at the first token that cannot start an
        /// element, so an empty body is accepted without error.
        /// </summary>
        public class ParseFsmDefinition
        {
            /// <summary>
            /// This is the same Set instance as ParseFsmDefinitionElement.First, so a Remove on
            /// either would change both. ParseFsm removes it only from its own local copies.
            /// </summary>
            public static readonly Set<Token> First = ParseFsmDefinitionElement.First;

            public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseFsmDefinition'", ConsoleColor.Red);

                bool exitFlag = false;
                do
                {
                    // Each pass synchronises on the outer follow set plus the element starts
                    // before deciding whether another element follows.
                    t.Check(follow.Union(ParseFsmDefinitionElement.First));

                    if (ParseFsmDefinitionElement.First.Contains(t.CurrentToken))
                    {
                        // Elements get only the outer follow set, which from ParseFsm includes the
                        // closing brace.
                        ParseFsmDefinitionElement.Parse(follow, t, controller);
                    }
                    else
                    {
                        exitFlag = true;
                    }
                } while (!(exitFlag));

                ParserDebug.WriteLine("Leaving 'ParseFsmDefinition'", ConsoleColor.Yellow);
            }
        }

        public class ParseFsmDefinitionElement
        {
            public static readonly Set<Token> First =
                new Set<Token>().Union(ParseStateId.First).Union(ParseTransitionId.First);

            /// <summary>
            /// Dispatches on the current token: State or Initial goes to ParseStateId and At goes
            /// to ParseTransitionId. Any other token is reported as unexpected, with the follow set
            /// and the element starts listed as expected.
            /// </summary>
            public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseFsmDefinitionElement'", ConsoleColor.Red);

                Set<Token> localFollow = new Set<Token>();
                localFollow = localFollow.Union(ParseStateId.First);
                localFollow = localFollow.Union(ParseTransitionId.First);

                t.Check(follow.Union(localFollow));

                if (ParseStateId.First.Contains(t.CurrentToken))
                {
                    ParseStateId.Parse(follow, t, controller);
                }
                else if (ParseTransitionId.First.Contains(t.CurrentToken))
                {
                    ParseTransitionId.Parse(follow, t, controller);
                }
                else
                {
                    t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(localFollow)));
                }

                ParserDebug.WriteLine("Leaving 'ParseFsmDefinitionElement'", ConsoleColor.Yellow);
            }
        }

        public class ParseStateId
        {
            public static readonly Set<Token> First = new Set<Token>(Token.State, Token.Initial);

            /// <summary>
            /// Handles a state list or a single initial-state declaration, each ended by a
            /// semicolon. Both forms record the keyword's position as the state's start position.
            /// </summary>
            public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseStateId'", ConsoleColor.Red);

                // Identifier is listed twice and ParseStateIdList.First adds it again, but Set.Add
                // drops the repeats.
                Set<Token> localFollow = new Set<Token>(Token.State, Token.Initial, Token.Identifier, Token.Semicolon, Token.Identifier);
                localFollow = localFollow.Union(ParseStateIdList.First);

                Position startPosition = t.CurrentPosition;

                t.Check(follow.Union(localFollow));

                if (t.CurrentToken == Token.State)
                {
                    // Only Semicolon is left in the local set; the identifiers in the list are
                    // handled by ParseStateIdList.
                    localFollow.Remove(Token.State, Token.Initial, Token.Identifier);
                    t.Accept(Token.State, follow.Union(localFollow));
                    // The list parser gets the outer follow set plus the semicolon that ends the
                    // statement.
                    List<string> ids = ParseStateIdList.Parse(follow.Union(Token.Semicolon), t);

                    foreach (string id in ids)
                    {
                        // A State object is built even when the name is rejected, so the duplicate
                        // message can show it. Every state in one list shares the keyword's start
                        // position.
                        State state = new State(controller, id, startPosition, null);
                        // The initial state is also in States, so it is tested first. A name
                        // repeated within the list or across earlier lists is reported once per
                        // extra occurrence, and the first definition stays.
                        if (controller.InitialState != null && controller.InitialState.LocalName == id)
                        {
                            ErrorMessage errorMessage = new ErrorMessage();
                            errorMessage.AddString("Initial state '");
                            errorMessage.AddEntity(controller.InitialState);
                            errorMessage.AddString("' also declared in state list at ");
                            errorMessage.AddPosition(startPosition);
                            errorMessage.AddString(".");
                            t.Errors.Add(new ParseError(ParseErrorType.DuplicateStateDefintion, errorMessage));
                        }
                        else if (controller.States.ContainsKey(id))
                        {
                            ErrorMessage errorMessage = new ErrorMessage();
                            errorMessage.AddString("Duplicate definition of state '");
                            errorMessage.AddEntity(state);
                            errorMessage.AddString("' in controller '");
                            errorMessage.AddEntity(controller);
                            errorMessage.AddString("' at ");
                            errorMessage.AddPosition(startPosition);
                            t.Errors.Add(new ParseError(ParseErrorType.DuplicateStateDefintion, errorMessage));
                        }
                        else
                        {
                            controller.States.Add(id, state);
                        }
                        // Read after the whole list has been parsed, so all states declared in one
                        // statement get the same end position.
                        state.EndPosition = t.CurrentEndPosition;
                    }
                    t.Accept(Token.Semicolon, follow);
                }
                else if (t.CurrentToken == Token.Initial)
                {
                    // What remains for recovery after the keyword is Identifier and Semicolon.
                    localFollow.Remove(Token.State, Token.Initial);
                    localFollow.Remove(First);
                    t.Accept(Token.Initial, follow.Union(localFollow));
                    // If no identifier follows the keyword, no state is created; the Accept of the
                    // identifier below still reports the missing name.
                    if (t.CurrentToken == Token.Identifier)
                    {
                        State initialState = new State(controller, t.CurrentString, startPosition, null);
                        // A second initial declaration is rejected even when it names the same
                        // state. This test runs before the name test, so two identical initial
                        // declarations produce only a DuplicateInitialState error.
                        if (controller.InitialState != null)
                        {
                            ErrorMessage errorMessage = new ErrorMessage();
                            errorMessage.AddString("Duplicate initial state found at ");
                            errorMessage.AddPosition(initialState.StartPosition);
                            errorMessage.AddString(". Only one initial state allowed for each finite statemachine controller.");
                            t.Errors.Add(new ParseError(ParseErrorType.DuplicateInitialState, errorMessage));
                        }
                        else if (controller.States.ContainsKey(initialState.LocalName))
                        {
                            ErrorMessage errorMessage = new ErrorMessage();
                            errorMessage.AddString("Initial state '");
                            errorMessage.AddEntity(initialState);
                            errorMessage.AddString("' also declared in state list at ");
                            errorMessage.AddPosition(controller.States[initialState.LocalName].StartPosition);
                            errorMessage.AddString(".");
                            t.Errors.Add(new ParseError(ParseErrorType.DuplicateStateDefintion, errorMessage));
                        }
                        else
                        {
                            // The initial state is entered into States as well, so transitions and
                            // later state lists see it.
                            controller.States.Add(t.CurrentString, initialState);
                            controller.InitialState = initialState;
                        }

                        initialState.EndPosition = t.CurrentEndPosition;
                    }
                    // The identifier is accepted only after the checks above, because they read it
                    // through CurrentString.
                    t.Accept(Token.Identifier, follow.Union(Token.Semicolon));
                    t.Accept(Token.Semicolon, follow);
                }
                else
                {
                    t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(localFollow)));
                }

                ParserDebug.WriteLine("Leaving 'ParseStateId'", ConsoleColor.Yellow);
            }
        }

        public class ParseTransitionId
        {
            public static readonly Set<Token> First = new Set<Token>(Token.At);

            /// <summary>
            /// Parses the At token, a source state name and a target description, then stores the
            /// resulting transition under the source name.
            /// </summary>
            public static void Parse(Set<Token> follow, Tokenizer t, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseTransitionId'", ConsoleColor.Red);

                Set<Token> localFollow = new Set<Token>(Token.Identifier);
                localFollow.Union(ParseTargetTransitionDescription.First);

                Position startPosition = t.CurrentPosition;
                t.Accept(Token.At, follow.Union(localFollow));
                // A missing name gives an empty id rather than null. The id is both the
                // transition's source state and its key in Transitions.
                string id = (t.CurrentToken == Token.Identifier) ? t.CurrentString : "";
                t.Accept(Token.Identifier, follow.Union(ParseTargetTransitionDescription.First));

                // The result is null when any branch of the description failed; then nothing is
                // registered and no duplicate test runs.
                Transition transition = ParseTargetTransitionDescription.Parse(follow, t, id, controller);
                if (transition != null)
                {
                    // Transitions is keyed by source state, so each state has at most one
                    // transition statement. A second one for the same state is reported and the
                    // first is kept.
                    if (controller.Transitions.ContainsKey(id))
                    {
                        t.Errors.Add(new DuplicateTransitionParseError(transition, controller.Transitions[id], id, controller));
                    }
                    else
                    {
                        controller.Transitions.Add(id, transition);
                    }
                }

                ParserDebug.WriteLine("Leaving 'ParseTransitionId'", ConsoleColor.Yellow);
            }
        }

        public class ParseStateIdList
        {
            public static readonly Set<Token> First = new Set<Token>(Token.Identifier);

            /// <summary>
            /// Reads comma-separated names and returns them in source order, with duplicates kept
            /// so that the caller can report them. For example, 'a, b' followed by a semicolon
            /// yields a then b.
            /// </summary>
            public static List<string> Parse(Set<Token> follow, Tokenizer t)
            {
                ParserDebug.WriteLine("Entering 'ParseStateIdList'", ConsoleColor.Red);

                List<string> list = new List<string>();
                Set<Token> localFollow = new Set<Token>(Token.Identifier, Token.Comma);
                bool exitFlag = false;
                do
                {
                    // A position without an identifier adds nothing to the list; the Accept that
                    // follows reports it.
                    if (t.CurrentToken == Token.Identifier) list.Add(t.CurrentString);
                    t.Accept(Token.Identifier, follow.Union(localFollow));
                    // The list ends at the first token after an element that is not a comma.
                    t.Check(follow.Union(localFollow));
                    if (t.CurrentToken == Token.Comma)
                    {
                        t.Accept(Token.Comma, follow.Union(localFollow));
                    }
                    else
                    {
                        exitFlag = true;
                    }
                } while (!(exitFlag));

                ParserDebug.WriteLine("Leaving 'ParseStateIdList'", ConsoleColor.Yellow);

                return list;
            }
        }

        public class ParseSimpleSfgSet
        {
            /// <summary>
            /// The same Set instance as ParseInstructionSfgId.First.
            /// </summary>
            public static readonly Set<Token> First = ParseInstructionSfgId.First;

            /// <summary>
            /// A bare graph name or trace directive, without parentheses. Returns the name, or null
            /// for a trace directive or an error, and passes trace through unchanged.
            /// </summary>
            public static string Parse(Set<Token> follow, Tokenizer t, ref bool trace)
            {
                ParserDebug.WriteLine("Entering 'ParseSimpleSfgSet'", ConsoleColor.Red);

                string sfgIdString = ParseInstructionSfgId.Parse(follow, t, ref trace);

                ParserDebug.WriteLine("Leaving 'ParseSimpleSfgSet'", ConsoleColor.Yellow);
                return sfgIdString;
            }
        }

        public class ParseTargetTransitionDescription
        {
            /// <summary>
            /// A description can start with If, an opening parenthesis, a graph name or a trace
            /// directive.
            /// </summary>
            public static readonly Set<Token> First = new Set<Token>(Token.If).Union(ParseUnconditionalTransitionDescription.First);

            /// <summary>
            /// Parses either an unconditional description or If, a condition, Then, a description,
            /// Else and a description. Each branch is parsed by this same method, so conditions
            /// nest to any depth and every If needs its Else. The result is a tree of Transition
            /// objects whose leaves come from ParseUnconditionalTransitionDescription.
            /// </summary>
            public static Transition Parse(Set<Token> follow, Tokenizer t, string sourceState, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseTargetTransitionDescription'", ConsoleColor.Red);

                Set<Token> localFollow = new Set<Token>(Token.If, Token.Then, Token.Else);
                localFollow = localFollow.Union(ParseUnconditionalTransitionDescription.First);
                localFollow = localFollow.Union(First);
                localFollow = localFollow.Union(ParseTransitionCondition.First);

                // Taken before Check, so it marks where the description begins.
                Position startPosition = t.CurrentStartPosition;

                t.Check(follow.Union(localFollow));

                // The unconditional case is tested first. Its First set includes LeftParenthesis,
                // which here can only open a composite graph list, because a condition's
                // parenthesis appears only after If.
                if (ParseUnconditionalTransitionDescription.First.Contains(t.CurrentToken))
                {
                    return ParseUnconditionalTransitionDescription.Parse(follow, t, sourceState, controller);
                }
                else if (t.CurrentToken == Token.If)
                {
                    localFollow.Remove(Token.If);
                    localFollow.Remove(ParseUnconditionalTransitionDescription.First);
                    t.Accept(Token.If, follow.Union(localFollow));
                    localFollow.Remove(ParseTransitionCondition.First);
                    Expression condition = ParseTransitionCondition.Parse(follow.Union(localFollow), t);
                    localFollow.Remove(Token.Then);
                    t.Accept(Token.Then, follow.Union(localFollow));
                    // Both branches get only the outer follow set and the same source state.
                    Transition thenTrans = Parse(follow, t, sourceState, controller);
                    localFollow.Remove(Token.Else);
                    t.Accept(Token.Else, follow.Union(localFollow));
                    Transition elseTrans = Parse(follow, t, sourceState, controller);

                    Position endPosition = t.CurrentEndPosition;

                    ParserDebug.WriteLine("Leaving 'ParseTargetTransitionDescription'", ConsoleColor.Yellow);

                    // A null branch discards the whole tree. For example, if the else branch
                    // fails, the condition and the then branch are dropped too, and the caller
                    // registers nothing.
                    if (thenTrans != null && elseTrans != null)
                        return new Transition(controller, condition, thenTrans, elseTrans, sourceState, startPosition, endPosition);
                    else
                        return null;
                }
                else
                {
                    t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(localFollow)));
                    return null;
                }
            }
        }

        public class ParseCompositeSfgSet
        {
            public static readonly Set<Token> First = new Set<Token>(Token.LeftParenthesis);
            /// <summary>
            /// Parses a parenthesised, comma-separated list of graph names and trace directives
            /// into an array in source order. For example, two names with a trace directive between
            /// them give a two-element array and set trace to true.
            /// </summary>
            public static string[] Parse(Set<Token> follow, Tokenizer t, ref bool trace)
            {
                ParserDebug.WriteLine("Entering 'ParseCompositeSfgSet'", ConsoleColor.Red);

                List<string> list = new List<string>();
                Set<Token> localFollow = new Set<Token>(Token.Comma, Token.RightParenthesis);
                localFollow = localFollow.Union(ParseInstructionSfgId.First);
                t.Accept(Token.LeftParenthesis, follow.Union(localFollow));
                bool exitFlag = false;
                do
                {
                    // An empty pair of parentheses is reported as EmptySfgList and the loop stops
                    // before any element is read; the closing parenthesis is still accepted below.
                    // Because this test runs on every pass, a closing parenthesis directly after a
                    // comma also ends the loop with this error.
                    if (t.CurrentToken == Token.RightParenthesis)
                    {
                        ErrorMessage errorMessage = new ErrorMessage();
                        errorMessage.AddString("Empty signal flow graph list found at ");
                        errorMessage.AddPosition(t.CurrentPosition);
                        errorMessage.AddString(" in finite statemachine controller. ");
                        errorMessage.AddString("Empty signal flow graph lists not allowed.");
                        t.Errors.Add(new ParseError(ParseErrorType.EmptySfgList, errorMessage));
                        break;
                    }
                    // A trace directive returns null and sets trace, so it adds no list entry; a
                    // graph name leaves the flag as it is, wherever the directive stands.
                    string sfgIdString = ParseInstructionSfgId.Parse(follow.Union(localFollow), t, ref trace);
                    if (sfgIdString != null) list.Add(sfgIdString);
                    // After each element, the parser synchronises before looking for a comma. Any
                    // token other than a comma ends the list.
                    t.Check(follow.Union(localFollow));

                    if (t.CurrentToken == Token.Comma)
                    {
                        t.Accept(Token.Comma, follow.Union(localFollow));
                    }
                    else
                    {
                        exitFlag = true;
                    }
                } while (!(exitFlag));
                // The closing parenthesis gets only the outer follow set.
                t.Accept(Token.RightParenthesis, follow);

                ParserDebug.WriteLine("Leaving 'ParseCompositeSfgSet'", ConsoleColor.Yellow);

                return list.ToArray();
            }
        }

        /// <summary>
        /// Returns the sfg name, or null for a trace directive or an error. isTrace is set only
        /// by a trace directive; a name or an error leaves it as it is.
        /// </summary>
        public static class ParseInstructionSfgId
        {
            /// <summary>
            /// ParseSimpleSfgSet.First is this same instance.
            /// </summary>
            public static readonly Set<Token> First = new Set<Token>(Token.Identifier, Token.TraceDirective);

            public static string Parse(Set<Token> follow, Tokenizer t, ref bool isTrace)
            {
                // localFollow is the shared First instance. It is used only through Union, which
                // returns copies, so First itself is never modified here.
                Set<Token> localFollow = First;

                t.Check(follow.Union(localFollow));

                if (t.CurrentToken == Token.Identifier)
                {
                    string sfgId = (t.CurrentToken == Token.Identifier) ? t.CurrentString : null;
                    t.Accept(Token.Identifier, follow);
                    return sfgId;
                }
                else if (t.CurrentToken == Token.TraceDirective)
                {
                    t.Accept(Token.TraceDirective, follow);
                    isTrace = true;
                    return null;
                }
                else
                {
                    t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(localFollow)));
                    return null;
                }
            }
        }

        public class ParseUnconditionalTransitionDescription
        {
            /// <summary>
            /// LeftParenthesis from the composite form, plus Identifier and TraceDirective from the
            /// simple form.
            /// </summary>
            public static readonly Set<Token> First =
                new Set<Token>().Union(ParseCompositeSfgSet.First).Union(ParseSimpleSfgSet.First);

            /// <summary>
            /// Parses the graph part, the Transition token, a target state name and a semicolon,
            /// and returns a leaf Transition. Along the way it records every graph name it reads on
            /// the controller.
            /// </summary>
            public static Transition Parse(Set<Token> follow, Tokenizer t, string sourceState, Controller controller)
            {
                ParserDebug.WriteLine("Entering 'ParseUnconditionalTransitionDescription'", ConsoleColor.Red);

                Set<Token> localFollow = new Set<Token>(Token.Identifier, Token.Transition, Token.Semicolon);
                // sfgFirst is built from localFollow, which Union leaves unchanged; sfgFirst is
                // used only in the Check before the graph part.
                Set<Token> sfgFirst = localFollow.Union(ParseSimpleSfgSet.First);
                sfgFirst = sfgFirst.Union(ParseCompositeSfgSet.First);

                Position startPosition = t.CurrentPosition;

                t.Check(follow.Union(sfgFirst));

                string[] sfgArray = null;
                bool isTrace = false;

                if (ParseSimpleSfgSet.First.Contains(t.CurrentToken))
                {
                    // The simple form gets only this rule's local tokens as its follow set, not
                    // the outer one.
                    string sfg = ParseSimpleSfgSet.Parse(localFollow, t, ref isTrace);
                    if (sfg != null)
                    {
                        // A single name becomes a one-element array. A trace directive on its own,
                        // or an error, gives an empty array, so that transition runs no graph.
                        sfgArray = new string[] { sfg };
                    }
                    else sfgArray = new string[0];
                }
                else if (ParseCompositeSfgSet.First.Contains(t.CurrentToken))
                {
                    sfgArray = ParseCompositeSfgSet.Parse(follow, t, ref isTrace);
                }

                localFollow.Remove(Token.Transition);
                t.Accept(Token.Transition, follow.Union(localFollow));

                // Stays null when no identifier follows; the Transition is still built with a null
                // target.
                string targetStateString = null;
                if (t.CurrentToken == Token.Identifier)
                {
                    targetStateString = t.CurrentString;
                }
                localFollow.Remove(Token.Identifier);
                t.Accept(Token.Identifier, follow.Union(localFollow));

                // Read before the semicolon is accepted.
                Position endPosition = t.CurrentEndPosition;
                t.Accept(Token.Semicolon, follow);

                // The Contains test adds each graph name to SignalFlowGraphRefs once per
                // controller, across all its transitions, in the order the names are first seen.
                foreach (string sfg in sfgArray)
                {
                    if (!controller.SignalFlowGraphRefs.Contains(sfg))
                        controller.SignalFlowGraphRefs.Add(sfg);
                }

                ParserDebug.WriteLine("Leaving 'ParseUnconditionalTransitionDescription'", ConsoleColor.Yellow);

                // isTrace is false unless a trace directive appeared in the graph part.
                return new Transition(controller, targetStateString, sfgArray, isTrace, sourceState, startPosition, endPosition);
            }
        }

        public class ParseTransitionCondition
        {
            public static readonly Set<Token> First = new Set<Token>(Token.LeftParenthesis);

            /// <summary>
            /// Parses an expression enclosed in parentheses and returns the expression built by
            /// ParseIorExpression.
            /// </summary>
            public static Expression Parse(Set<Token> follow, Tokenizer t)
            {
                ParserDebug.WriteLine("Entering 'ParseTransitionCondition'", ConsoleColor.Red);

                Set<Token> localFollow = new Set<Token>(Token.RightParenthesis);
                localFollow = localFollow.Union(ParseIorExpression.First);

                t.Accept(Token.LeftParenthesis, follow.Union(localFollow));
                // The expression is parsed with the outer follow set plus the closing parenthesis.
                localFollow.Remove(ParseIorExpression.First);
                Expression iorExpr = ParseIorExpression.Parse(follow.Union(localFollow), t);
                t.Accept(Token.RightParenthesis, follow);

                ParserDebug.WriteLine("Leaving 'ParseTransitionCondition'", ConsoleColor.Yellow);
            
                return iorExpr;
            }
        }
    }
}
