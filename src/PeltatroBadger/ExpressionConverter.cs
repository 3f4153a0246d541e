/*
 * Translates GEZEL expression trees into VHDL model statements and expressions for one conversion
 * entity. Each public conversion call appends statements to a caller-supplied StatementCollection
 * and recurses through the GEZEL tree, with the operator case deciding the VHDL operator, result
 * type and width. Along the way it records every signal it creates, writes or reads and every
 * constant it declares in instance lists, which the caller collects afterwards through the
 * properties. Identifiers are resolved against the context first by plain name, then with the
 * signal flow graph's local name as a prefix. Display directives become write procedures in a
 * separate display collection.
 */
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Gezel.Model;

namespace Peltatro.Badger
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Type = Peltatro.Badger.Vhdl.Types.Type;
    using Boolean = Peltatro.Badger.Vhdl.Types.Boolean;
    using Expression = Peltatro.Badger.Vhdl.Expressions.Expression;
    using BinaryExpression = Peltatro.Badger.Vhdl.Expressions.BinaryExpression;
    using UnaryExpression = Peltatro.Badger.Vhdl.Expressions.UnaryExpression;
    using Signal = Peltatro.Badger.Vhdl.Signal;

    /// <summary>
    /// Holds per-conversion bookkeeping, so one instance accumulates signals, constants and
    /// statements across every call made on it; nothing here clears the lists.
    /// </summary>
    public class ExpressionConverter
    {
        /// <summary>
        /// An internally maintained list of all signals that are created
        /// as a result of the convertion process. The purpose of this
        /// member variable is to add these to the parent entity
        /// </summary>
        List<Signal> signalsCreated = new List<Signal>();

        /// <summary>
        /// List of signals that are returned on a write() call
        /// </summary>
        List<Signal> signalsWritten = new List<Signal>();

        /// <summary>
        /// List of signals that are returned on a read() call
        /// </summary>
        List<Signal> signalsRead = new List<Signal>();

        /// <summary>
        /// List of constants that are required for the conversion
        /// </summary>
        List<ConstantDeclaration> constants = new List<ConstantDeclaration>();

        /// <summary>
        /// Collection of all statements that are parsed during the conversion
        /// </summary>
        StatementCollection statements = new StatementCollection();

        /// <summary>
        /// Collection of all statements composed to display to output
        /// </summary>
        StatementCollection displayStatements = new StatementCollection();

        /// <summary>
        /// Expression conversion context
        /// </summary>
        ConversionEntity context;

        /// <summary>
        /// Expression conversion signal flow graph
        /// </summary>
        SignalFlowGraph signalFlowGraph;

        /// <summary>
        /// Overriden constructor
        /// </summary>
        /// <param name="context">The conversion context</param>
        public ExpressionConverter(ConversionEntity context, SignalFlowGraph sfg) 
        {
            // The context resolves identifiers to signals, constants and lookup tables and tells
            // registers apart from plain signals.
            this.context = context;
            // The signal flow graph may be null; lookups then skip the prefixed second attempt and
            // use only the plain identifier.
            signalFlowGraph = sfg;
        }

        /// <summary>
        /// Gets list of display statements
        /// </summary>
        public StatementCollection DisplayStatements
        {
            // The setter swaps the target collection, so display writes made after it go to the
            // new collection and earlier ones stay in the old one.
            get { return displayStatements; }
            set { displayStatements = value; }
        }

        /// <summary>
        /// Gets a list of signals that were created during the conversion process
        /// </summary>
        public List<Signal> SignalsCreated 
        {
            // Returns the live list, so a caller sees signals added by later conversions on this
            // instance.
            get { return signalsCreated; }
        }

        /// <summary>
        /// Gets a list of signals that are written to during expression conversion
        /// </summary>
        public List<Signal> SignalsWritten 
        {
            get { return signalsWritten; }
        }

        /// <summary>
        /// Gets a list of signals that are read from during expression conversion
        /// </summary>
        public List<Signal> SignalsRead 
        {
            get { return signalsRead; }
        }

        /// <summary>
        /// Gets a list of constants that are encountered during expression conversion
        /// </summary>
        public List<ConstantDeclaration> Constants
        {
            get { return constants; }
        }

        /// <summary>
        /// Gets the converted statement collection
        /// </summary>
        public StatementCollection Statements
        {
            get { return statements; }
        }

        /// <summary>
        /// If this expression is used, this new signal is created to pose as a helper
        /// </summary>
        /// <param name="statements">Statement container</param>
        /// <param name="expr">Expression to convert</param>
        /// <returns>New signal reference</returns>
        SignalReferenceExpression insertSignalAssignmentExpression(StatementCollection statements, Expression expr, GezelType gezelType)
        {
            // A width of 0 or 1 yields a single std_logic bit, and anything wider a vector of that
            // width; for example, width 8 gives StdLogicVector(8).
            Type vhdlType = (gezelType.Width <= 1) ? new StdLogic() : (Type)new StdLogicVector(gezelType.Width);
            Signal newSignal = new Signal(vhdlType, gezelType);

            // Insert the assignment
            statements.Add(new SignalAssignmentStatement(newSignal, expr));

            // Update the list of created signals
            signalsCreated.Add(newSignal);

            // Reflect the write to the internal lists
            signalsWritten.Add(newSignal);
            // The helper is counted as both written and read because it is assigned here and then
            // consumed through the returned reference.
            signalsRead.Add(newSignal);

            // Dereference the intermediate signal for further processing
            return new SignalReferenceExpression(statements, newSignal);
        }

        /// <summary>
        /// Same as the overload above, except the GEZEL type of the helper signal is taken from the
        /// expression itself instead of being passed in; the expansion step at the end of
        /// ConvertExpression uses this form.
        /// </summary>
        SignalReferenceExpression insertSignalAssignmentExpression(StatementCollection statements, Expression expr)
        {
            // Construct a new signal definition
            Type vhdlType = expr.GezelType.Width <= 1 ? new StdLogic() : (Type)new StdLogicVector(expr.GezelType.Width);
            Signal newSignal = new Signal(vhdlType, expr.GezelType);
            
            // Insert the assignment
            statements.Add(new SignalAssignmentStatement(newSignal, expr));

            // Update the list of created signals
            signalsCreated.Add(newSignal);
            
            // Reflect the write to the internal lists
            signalsWritten.Add(newSignal);
            signalsRead.Add(newSignal);

            // Dereference the intermediate signal for further processing
            return new SignalReferenceExpression(statements, newSignal);
        }

        /// <summary>
        /// Convers a GEZEL ternary expression into a VHDL if statement
        /// </summary>
        /// <param name="statements">Statement container</param>
        /// <param name="signal">Output signal</param>
        /// <param name="ternaryExpr">Ternary expression to convert</param>
        /// <param name="expandExpression">Whether sub expressions are expanded into helper signals</param>
        /// <returns>The VHDL if statement</returns>
        IfStatement convertTernaryExpression(StatementCollection statements, Signal signal, TernaryExpression ternaryExpr, bool expandExpression)
        {
            // The output signal is required because its width sets the target width of both
            // branches.
            if (signal == null) throw new NullReferenceException("convertTernaryExpression(): Signal cannot be null.");

            IfStatement ifStat = new IfStatement();

            // The condition is converted without a target width, so constants in it keep their own
            // width; any helper statements it needs land in the collection before the if statement
            // is added by the caller.
            Expression conditionExpr = ConvertExpression(statements, ternaryExpr.Condition, expandExpression);
            // The condition becomes an explicit comparison with '1', so the converted condition is
            // used as a single std_logic bit inside a boolean test.
            BinaryExpression condExpr = new BinaryExpression(statements,
                                                                BinaryOperators.Equals, 
                                                                conditionExpr, 
                                                                new ConstantExpression(statements,
                                                                                        "'1'", 
                                                                                        new StdLogic(),
                                                                                        null), 
                                                                new Boolean(),
                                                                null);
                
            ifStat.Condition = condExpr;
            // Both branches are converted at the output signal's width and the ternary's
            // signedness, so constants in either branch get sized to match the assigned signal.
            Expression trueExpr = ConvertExpression(statements, ternaryExpr.LeftChild, expandExpression, signal.Type.Width, ternaryExpr.Signed);
            ifStat.TrueStatements.Add(new SignalAssignmentStatement(signal, trueExpr));

            // Each branch assigns the same output signal, which gives the signal a driver on every
            // path through the if statement.
            Expression falseExpr = ConvertExpression(statements, ternaryExpr.RightChild, expandExpression, signal.Type.Width, ternaryExpr.Signed);
            ifStat.FalseStatements.Add(new SignalAssignmentStatement(signal, falseExpr));

            return ifStat;
        }

        /// <summary>
        /// Converts an assignment expression into VHDL
        /// </summary>
        /// <param name="expr">Expression to convert</param>
        public void ConvertAssignmentExpression(Peltatro.Gezel.Model.BinaryExpression expr, bool expandExpressions) 
        {
            // Appends to this instance's own statement collection, the one exposed by Statements.
            ConvertAssignmentExpression(statements, expr, expandExpressions);
        }

        public void ConvertAssignmentExpression(StatementCollection statements, Peltatro.Gezel.Model.BinaryExpression binExpr, bool expandExpression)
        {

            // It is an assignment
            Debug.Assert(binExpr.LeftChild is LeafExpression);
            // The left side must be a plain identifier leaf; its text is the name looked up below.
            string lhsIdentifier = ((LeafExpression)binExpr.LeftChild).Value;

            // This is the LHS
            Signal signal = context.FindSignal(lhsIdentifier);
            // Falls back to the flow-graph-prefixed name; for example, a local name of "dp" and
            // identifier "a" give the lookup name "dp_a".
            if (signal == null && signalFlowGraph != null) signal = context.FindSignal(signalFlowGraph.LocalName + "_" + lhsIdentifier);
            if (signal == null)
            {
                string err = string.Format("Failed to locate signal '{0}' during conversion of assignment expression", lhsIdentifier);
                throw new VhdlModelException(err);
            }

            if (context.IsRegister(signal))
            {
                // A register is never driven directly. Assignments go to its companion
                // "<name>_wire" signal.
                signal = ((RegisterSignal)signal).Register.WriteSignal;
            }

            // The Contains check keeps each assigned signal in the written list once, even if
            // several assignments target it.
            if (!signalsWritten.Contains(signal))
                signalsWritten.Add(signal);

            // A ternary on the right side is turned into an if statement that assigns the target
            // directly, so no intermediate helper signal is created for it.
            if (binExpr.RightChild is TernaryExpression)
            {
                TernaryExpression ternaryExpr = (TernaryExpression)binExpr.RightChild;

                statements.Add(convertTernaryExpression(statements, signal, ternaryExpr, expandExpression));
            }
            else 
            {
                // The target signal's width is passed down so constants on the right side are
                // declared at the width being assigned; the sign is passed as unsigned.
                Expression rightChildExpr = ConvertExpression(statements, binExpr.RightChild, expandExpression, signal.Type.Width, false);
                SignalAssignmentStatement signalAssignment = new SignalAssignmentStatement(signal, rightChildExpr);
                statements.Add(signalAssignment);
            }
        }

        Expression convertUnaryExpression(StatementCollection statements, Peltatro.Gezel.Model.UnaryExpression expr, bool expandExpression)
        {
            // The operand is converted without a target width, so it keeps its own size.
            Expression child = ConvertExpression(statements, expr.Child, expandExpression);

            // Both supported operators produce a Signed or Unsigned result of the GEZEL
            // expression's width, following its signedness.
            switch (expr.ExpressionType)
            {
                case ExpressionType.UnarySub:
                    return new UnaryExpression(statements,
                                                UnaryOperators.Sub,
                                                child,
                                                expr.Signed ? (Type)new Signed(expr.Width) : (Type)new Unsigned(expr.Width),
                                                new GezelType(expr.Signed, expr.Width), expr);

                case ExpressionType.Not:

                    return new UnaryExpression(statements,
                                                UnaryOperators.Not,
                                                child,
                                                expr.Signed ? (Type)new Signed(expr.Width) : (Type)new Unsigned(expr.Width),
                                                new GezelType(expr.Signed, expr.Width), expr);

                // Any other unary operator type is rejected.
                default: throw new NotSupportedException();
            }
        }
        
        Expression convertBinaryExpression(StatementCollection statements, Peltatro.Gezel.Model.BinaryExpression expr, bool expandExpression, int targetWidth, bool targetSign)
        {
            // Every case except the comparisons leaves its result in bin; the comparisons return a
            // signal reference directly from inside the switch.
            BinaryExpression bin = null;
            int width;
            Expression lhs, rhs;

            switch (expr.ExpressionType)
            {
                case ExpressionType.Mul:
                    {
                        // The product width is the sum of the operand widths; for example, 8 bits
                        // times 4 bits gives 12, and both operands are converted at that width.
                        width = expr.LeftChild.Width + expr.RightChild.Width;
                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression, width, expr.Signed);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression, width, expr.Signed);

                        bin = new BinaryExpression(statements,
                                                    BinaryOperators.Mul,
                                                    lhs,
                                                    rhs,
                                                    expr.Signed ? (Type)new Signed(width) : (Type)new Unsigned(width),
                                                    new GezelType(expr.Signed, width));
                    }
                    break;

                case ExpressionType.Add:
                case ExpressionType.Sub:
                case ExpressionType.Div:
                case ExpressionType.Mod:
                    {
                        // Operands are converted without a target width here, so the result width
                        // depends on their converted VHDL types and not on what the caller wants.
                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression);
                        // The wider operand sets the result width; for example, converted operands
                        // of 8 and 12 bits give a 12 bit result.
                        width = Math.Max(lhs.Type.Width, rhs.Type.Width);
                        
                        BinaryFunction binaryOperator = 
                            (expr.ExpressionType == ExpressionType.Add ? BinaryOperators.Add :
                            expr.ExpressionType == ExpressionType.Sub ? BinaryOperators.Sub :
                            expr.ExpressionType == ExpressionType.Div ? BinaryOperators.Div : 
                                                            BinaryOperators.Mod);

                        bin = new BinaryExpression(statements,
                                                    binaryOperator,
                                                    lhs,
                                                    rhs,
                                                    expr.Signed ? (Type)new Signed(width) : (Type)new Unsigned(width),
                                                    new GezelType(expr.Signed, width),
                                                    expr);
                    }
                    break;

                case ExpressionType.And:
                case ExpressionType.Ior:
                case ExpressionType.Xor:
                    {
                        // Bitwise operands are both converted at the wider GEZEL child width, so a
                        // 4 bit and an 8 bit operand are both handled at 8 bits.
                        width = Math.Max(expr.LeftChild.Width, expr.RightChild.Width);
                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression, width, expr.Signed);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression, width, expr.Signed);

                        BinaryFunction binaryOperator =
                            (expr.ExpressionType == ExpressionType.And ? BinaryOperators.And :
                            expr.ExpressionType == ExpressionType.Ior ? BinaryOperators.Or : BinaryOperators.Xor);
                        // The result type is Unsigned of the expression's own width whatever the
                        // signedness; only the GEZEL type records the sign.
                        bin = new BinaryExpression(statements,
                                                    binaryOperator,
                                                    lhs,
                                                    rhs,
                                                    new Unsigned(expr.Width),
                                                    new GezelType(expr.Signed, expr.Width), expr);
                    }
                    break;

                case ExpressionType.ShiftRight:
                    {
                        // A right shift never grows, so the expression's own width replaces the
                        // caller's target width, and both operands are converted at that width
                        // with the caller's sign.
                        width = targetWidth = expr.Width;

                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression, targetWidth, targetSign);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression, targetWidth, targetSign);

                        bin = new BinaryExpression(statements,
                                                    BinaryOperators.ShiftRight,
                                                    lhs,
                                                    rhs,
                                                    expr.Signed ? (Type)new Signed(targetWidth) : (Type)new Unsigned(targetWidth),
                                                    new GezelType(expr.Signed, targetWidth), expr);
                    }
                    break;

                case ExpressionType.ShiftLeft:
                    {
                        // The result width grows only when the shift amount is a constant. For
                        // example, an 8 bit value shifted left by 3 gives 11 bits. With a variable
                        // amount the caller's target width is used, or the expression's own width
                        // when the caller gives none.
                        if (expr.RightChild.ExpressionType == ExpressionType.Constant)
                        {
                            LeafExpression shiftAmount = expr.RightChild as LeafExpression;
                            targetWidth = expr.LeftChild.Width + shiftAmount.IntegerValue.ToInt();
                        }
                        else if (targetWidth == -1)
                        {
                            targetWidth = expr.Width;
                        }
                        
                        // Both the value and the shift amount are converted at the chosen width,
                        // so a constant shift amount is also declared at that width.
                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression, targetWidth, targetSign);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression, targetWidth, targetSign);

                        bin = new BinaryExpression(statements,
                                                    BinaryOperators.ShiftLeft,
                                                    lhs,
                                                    rhs,
                                                    expr.Signed ? (Type)new Signed(targetWidth) : (Type)new Unsigned(targetWidth),
                                                    new GezelType(expr.Signed, targetWidth), expr);
                    }
                    break;

                case ExpressionType.Concatenation:
                    {
                        // Concatenation passes no target width, so each part keeps its own size
                        // and the result takes the expression's width.
                        rhs = ConvertExpression(statements, expr.LeftChild, expandExpression);
                        lhs = ConvertExpression(statements, expr.RightChild, expandExpression);

                        bin = new BinaryExpression(statements,
                                                    BinaryOperators.Concatenation,
                                                    lhs, rhs,
                                                    expr.Signed ? (Type)new Signed(expr.Width) : (Type)new Unsigned(expr.Width),
                                                    new GezelType(expr.Signed, expr.Width),
                                                    expr);
                    }
                    break;

                case ExpressionType.Neq:
                case ExpressionType.Eq:
                case ExpressionType.Lt:
                case ExpressionType.Gt:
                case ExpressionType.Lte:
                case ExpressionType.Gte:
                    {
                        // Comparison operands are converted at the wider GEZEL width and always as
                        // unsigned.
                        width = Math.Max(expr.LeftChild.Width, expr.RightChild.Width);
                        lhs = ConvertExpression(statements, expr.LeftChild, expandExpression, width, false);
                        rhs = ConvertExpression(statements, expr.RightChild, expandExpression, width, false);

                        // A comparison yields a boolean in VHDL, so it is wrapped in an if
                        // statement that sets a std_logic bit to '1' or '0', which later
                        // expressions can use as a value.
                        IfStatement ifStat = new IfStatement();

                        BinaryFunction binaryOperator =
                            (expr.ExpressionType == ExpressionType.Eq ? BinaryOperators.Equals :
                            expr.ExpressionType == ExpressionType.Neq ? BinaryOperators.NotEquals :
                            expr.ExpressionType == ExpressionType.Lt ? BinaryOperators.LessThan :
                            expr.ExpressionType == ExpressionType.Gt ? BinaryOperators.GreaterThan :
                            expr.ExpressionType == ExpressionType.Lte ? BinaryOperators.LessThanOrEqual : BinaryOperators.GreaterThanOrEqual);

                        bin = new BinaryExpression(statements,
                                                    binaryOperator,
                                                    lhs,
                                                    rhs,
                                                    expr.Signed ? (Type)new Signed(expr.Width) : (Type)new Unsigned(expr.Width),
                                                    new GezelType(expr.Signed, expr.Width), expr);

                        ifStat.Condition = bin;
                        // The true branch sets the temporary bit to '1' and the false branch sets
                        // it to '0'.
                        ConstantExpression trueExpr = new ConstantExpression(statements, "'1'", new StdLogic(), null);
                        // The temporary bit has no GEZEL type attached; it is added to the
                        // created, written and read lists without a duplicate check, since each
                        // comparison gets a fresh signal.
                        Signal tempSignal = new Signal(new StdLogic(), null);
                        signalsCreated.Add(tempSignal);
                        signalsWritten.Add(tempSignal);
                        signalsRead.Add(tempSignal);
                        ifStat.TrueStatements.Add(new SignalAssignmentStatement(tempSignal, trueExpr));
                        ifStat.FalseStatements.Add(new SignalAssignmentStatement(tempSignal, new ConstantExpression(ifStat.FalseStatements, "'0'", new StdLogic(), null)));
                        statements.Add(ifStat);
                        // Returning a signal reference means the expansion step in
                        // ConvertExpression leaves this result alone.
                        return new SignalReferenceExpression(statements, tempSignal);
                    }

                // Assignment never reaches this switch because ConvertExpression handles it first;
                // any other type without a case above ends up here.
                default:
                    string err = string.Format("Unknown expression type, {0}, encountered.", expr.ExpressionType);
                    throw new NotSupportedException(err);
            }

            return bin;
        }

        string getIntegerInitializationString(string value)
        {
            // Drops the first two characters of binary and hexadecimal values and wraps the
            // remaining digits in a VHDL bit string literal, b"..." or X"..."; decimal text is
            // returned unchanged.
            switch (Peltatro.Math.Integer.GetStringType(value))
            {
                case Peltatro.Math.Integer.StringType.Binary:
                    return "b\"" + value.Substring(2, value.Length - 2) + "\"";

                case Peltatro.Math.Integer.StringType.Decimal:
                    return value;

                case Peltatro.Math.Integer.StringType.Hexadecimal:
                    return "X\"" + value.Substring(2, value.Length - 2) + "\"";

                // Any other format reported by the integer parser is rejected.
                default: throw new ArgumentException("Unknown integer format");
            }
        }

        Expression ConvertConstant(StatementCollection statements, LeafExpression leaf, bool expandExpression, int targetWidth, bool targetSign)
        {
            // A target width of -1 means the caller gave none, so the leaf's own width is used
            // instead.
            int width = targetWidth != -1 ? targetWidth : leaf.Width;

            Type vhdlType = width != 1 ? (Type)new StdLogicVector(width) : new StdLogic();

            // Wrap the integer
            Peltatro.Math.Integer.StringType stringType = Peltatro.Math.Integer.GetStringType(leaf.Value);
            Peltatro.Math.Integer theInteger = new Peltatro.Math.Integer(leaf.Value);

            TypeSet typeSet = null;

            // Only an explicit target width of 1 makes a single std_logic constant; a leaf that is
            // 1 bit wide on its own still goes through the format checks below.
            if (targetWidth == 1) 
            {
                typeSet = new TypeSet(new StdLogic());
            }  
            else
            {
                // Hexadecimal and binary literals become std_logic_vector constants of the chosen
                // width.
                if (stringType == Peltatro.Math.Integer.StringType.Hexadecimal) 
                {
                    typeSet = new TypeSet(new StdLogicVector(width)); 
                }
                else if (stringType == Peltatro.Math.Integer.StringType.Binary)
                {
                    typeSet = new TypeSet(new StdLogicVector(width));
                }
                else if (stringType == Peltatro.Math.Integer.StringType.Decimal)
                {
                    // Decimal literals become VHDL integer constants.
                    typeSet = new TypeSet(new Integer(width));
                }
                else
                {
                    throw new NotSupportedException("Unsupported datatype");
                }
            }

            // The GEZEL sign comes from the caller's target sign, not from the leaf, and every
            // call declares a new constant even for a repeated literal.
            ConstantDeclaration constantDecl = new ConstantDeclaration(typeSet, new GezelType(targetSign, width), theInteger);
            constants.Add(constantDecl);

            return new ConstantReferenceExpression(statements, constantDecl);
        }
        
        public Expression ConvertExpression(StatementCollection statements, Peltatro.Gezel.Model.Expression expr, bool expandExpression) 
        {
            // Passes -1 for the width, meaning none, and unsigned for the sign, so the result
            // keeps its natural size.
            return ConvertExpression(statements, expr, expandExpression, -1, false);
        }
    
        public Expression ConvertExpression(StatementCollection statements, Peltatro.Gezel.Model.Expression expr, bool expandExpression, int targetWidth, bool targetSign)
        {
            
            Expression newExpr = null;

            // Dispatches on the GEZEL node class; leaves, index lookups on tables and unary nodes
            // return early and skip the expansion step at the end.
            if (expr is Peltatro.Gezel.Model.BinaryExpression)
            {
                Peltatro.Gezel.Model.BinaryExpression binExpr = (Peltatro.Gezel.Model.BinaryExpression)expr;
                // An assignment nested inside an expression is converted into the same collection
                // and leaves newExpr null, so the caller gets null back.
                if (binExpr.ExpressionType == ExpressionType.Assignment)
                {
                    // A nested assignment is appended to the collection passed in, and it produces
                    // no value.
                    ConvertAssignmentExpression(statements, binExpr, expandExpression);
                }
                else
                {
                    newExpr = convertBinaryExpression(statements, binExpr, expandExpression, targetWidth, targetSign);
                }
            } 
            else if (expr is TernaryExpression)
            {
                // A ternary used as a value gets its own result signal: a single std_logic bit for
                // width 1, otherwise a vector of the expression's width.
                Type type = (expr.Width != 1) ? (Type)new StdLogicVector(expr.Width) : (Type)new StdLogic();

                // The result signal is recorded as created and written; the if statement then
                // drives it and the returned reference reads it.
                Signal ternarySignal = new Signal(type, new GezelType (expr.Signed, expr.Width));
                signalsCreated.Add(ternarySignal);
                signalsWritten.Add(ternarySignal);

                statements.Add(convertTernaryExpression(statements, ternarySignal, (TernaryExpression)expr, expandExpression));
                newExpr = new SignalReferenceExpression(statements, ternarySignal);
            }
            else if (expr is LeafExpression)
            {
                LeafExpression leaf = (LeafExpression)expr;

                // Identifiers are resolved in a fixed order: signal by plain name, signal by
                // prefixed name, named constant, lookup table, converted lookup table; if none
                // matches, the conversion fails.
                if (expr.ExpressionType == ExpressionType.Identifier)
                {
                    // First see if the symbol is available in the declaration
                    Signal signal = context.FindSignal(leaf.Value);

                    // Uses the same prefixed-name fallback as assignment targets, so reads and
                    // writes resolve names in the same way.
                    if (signal == null && signalFlowGraph != null) signal = context.FindSignal(signalFlowGraph.LocalName + "_" + leaf.Value);
                    if (signal != null) 
                    {
                        if (!signalsRead.Contains(signal)) 
                            signalsRead.Add(signal);
                    }
                    else
                    {
                        // A named constant is converted at the caller's target width and sign, as
                        // a literal would be.
                        if (context.Constants.ContainsKey(leaf.Value)) 
                        {
                            return ConvertConstant(statements, context.Constants[leaf.Value], expandExpression, targetWidth, targetSign);
                        }

                        // A lookup table becomes a reference to the array variable, which an
                        // enclosing index expression then indexes.
                        if (context.LookUpTables.ContainsKey(leaf.Value)) 
                        {
                            ArrayTypeValue arrVar = context.LookUpTables[leaf.Value];
                            return new ArrayVariableReferenceExpression(statements, arrVar);
                        }

                        // A converted lookup table is referenced through its constant declaration.
                        if (context.ConvertedLookUpTables.ContainsKey(leaf.Value))
                        {
                            return new ConstantReferenceExpression(statements, context.ConvertedLookUpTables[leaf.Value]);
                        }
                        
                        string errorMessage = string.Format("Failed to find target of identifier '{0}'", leaf.Value);
                        throw new VhdlModelException(errorMessage);
                    }

                    // Signal reads are recorded once each, thanks to the Contains check above.
                    newExpr = new SignalReferenceExpression(statements, signal);
                } 
                else if (expr.ExpressionType == ExpressionType.Constant) 
                {
                    // A literal is declared as a constant at the caller's target width when one is
                    // given.
                    newExpr = ConvertConstant(statements, leaf, expandExpression, targetWidth, targetSign);
                } 
                else
                {
                    throw new Exception(string.Format("Unexpected expression type: {0}. Expected constant or identifier.", 
                                                        expr.ExpressionType));
                }

                // Leaves return here, before the expansion step, so a constant reference is never
                // copied into a helper signal.
                return newExpr;
            }
            else if (expr is CastExpression)
            {
                CastExpression castExpr = expr as CastExpression;
                // The child of a cast is always converted with expansion on, whatever the caller
                // asked for, and receives the caller's target width and sign.
                Expression newChild = ConvertExpression(statements, castExpr.Child, true, targetWidth, targetSign);

                // The cast result is always a helper signal typed by the cast's own sign and
                // width, for example an 8 bit signed helper for a cast to signed 8 bits.
                newExpr = insertSignalAssignmentExpression(statements, newChild, new GezelType(castExpr.Signed, castExpr.Width));
            }
            else if (expr is RangeExpression)
            {
                RangeExpression rangeExpr = (RangeExpression)expr;
                newExpr = ConvertExpression(statements, rangeExpr.Child, expandExpression);
                // Equal bounds select a single bit, indexed by an integer constant.
                if (rangeExpr.To == rangeExpr.From)
                {
                    newExpr = new ArrayIndexExpression(statements, newExpr, new ConstantExpression(statements, rangeExpr.To.ToString(), new Integer(rangeExpr.Width), null, expr), 
                                                                            new GezelType(expr.Signed, expr.Width), 
                                                                            expr);

                }
                else
                {
                    // The bounds are put in order before building the slice, so ranges written as
                    // 7 down to 3 and as 3 up to 7 both give from 3 and to 7.
                    uint to = Math.Max(rangeExpr.To, rangeExpr.From);
                    uint from = Math.Min(rangeExpr.To, rangeExpr.From);

                    newExpr = new ArrayIndexExpression(statements, 
                                                        newExpr,
                                                        new ConstantExpression(statements, from.ToString(), new Integer(rangeExpr.Width), null, expr),
                                                        new ConstantExpression(statements, to.ToString(), new Integer(rangeExpr.Width), null, expr),
                                                        new GezelType(expr.Signed, expr.Width), expr);
                                                        
                }
            } 
            else if (expr is IndexExpression)
            {
                // Expression indices:

                // (ArrayVariableReference.0) [table], 
                // (ArrayVariableReference) [a.0], 
                // (ConstantReference.1) [0], 
                // (BinaryExpression.Index) [a.0[0]]

                // Note:
                // GEZEL only allows for single element indexing

                IndexExpression indexExpr = (IndexExpression)expr;

                // The indexed target and the index are converted without a target width, so each
                // keeps its own size.
                Expression targetExpr = ConvertExpression(statements, indexExpr.Identifier, expandExpression);
                Expression indexTarget = ConvertExpression(statements, indexExpr.IndexExpr, expandExpression);

                // When the target resolves to a converted lookup table, the constant reference is
                // returned as it is and the converted index is not attached to it.
                if (targetExpr is ConstantReferenceExpression)
                {
                    ConstantReferenceExpression constExpr = targetExpr as ConstantReferenceExpression;
                    System.Diagnostics.Debug.Assert(context.ConvertedLookUpTables.ContainsKey(constExpr.Constant.Name));

                    return constExpr;
                }
                else if (targetExpr is ArrayVariableReferenceExpression)
                {
                    // Indexing an array variable returns at once, so it skips the expansion step
                    // below.
                    return new ArrayIndexExpression(statements, targetExpr, indexTarget, new GezelType(indexExpr.Signed, indexExpr.Width));
                }
                else if (targetExpr is SignalReferenceExpression)
                {
                    // Target of the index cannot be a SignalReferenceExpression if
                    // the target's underlying type is not a StdLogicVector.
                    Debug.Assert(targetExpr.Type is StdLogicVector);
                    // Indexing a signal selects an element of its vector, and this result can
                    // still be expanded into a helper below.
                    newExpr = new ArrayIndexExpression(statements, targetExpr, indexTarget, new GezelType(indexExpr.Signed, indexExpr.Width));
                }
                else
                {
                    throw new NotSupportedException("problem figuring out lookup table");
                }
            }
            else if (expr is Peltatro.Gezel.Model.UnaryExpression) 
            {
                // Unary results return at once and skip the expansion step.
                return convertUnaryExpression(statements, (Peltatro.Gezel.Model.UnaryExpression)expr, expandExpression);
            }
            else if (expr is ListExpression) 
            {
                // List expressions are rejected outright.
                throw new NotSupportedException("List expressions are not supported (ConvertExpression)");
            }
            else if (expr is DirectiveExpression)
            {
                DirectiveExpression dirExpr = (DirectiveExpression)expr;

                // Only the display directive produces output; other directive types fall through
                // and leave newExpr null.
                switch (expr.ExpressionType)
                {
                    case ExpressionType.DisplayDirective:
                        insertDisplayStatement(statements, dirExpr);
                        break;
                }
            }
            else 
            {
                // Unsupported expression
                throw new NotSupportedException("Expression type not supported: " + expr.ExpressionType.ToString() + " (ConvertExpression)");
            }
            
            // With expansion on, any result that is not already a signal reference is assigned to
            // a new helper signal and replaced by a reference to it; null results from assignments
            // and directives are passed through unchanged.
            if (expandExpression && newExpr != null && !(newExpr is SignalReferenceExpression))
            {
                return insertSignalAssignmentExpression(statements, newExpr);
            }

            return newExpr;
        }
    
        void insertDisplayStatement(StatementCollection statements, DirectiveExpression directive)
        {
            // A comment line is placed before each converted directive in the display collection.
            displayStatements.Add(new Comment("Converted display directive"));

            // Numbers are written in hexadecimal until a format directive changes it, and a change
            // applies to every later argument of the same directive.
            WriteProcedure.NumberFormat currentFormat = WriteProcedure.NumberFormat.Hexadecimal;
            // Arguments are handled in order, so format directives and strings interleave with
            // values as written.
            foreach (Peltatro.Gezel.Model.Expression displayExpr in directive.Arguments)
            {
                switch (displayExpr.ExpressionType)
                {
                    case ExpressionType.Str:
                        LeafExpression leaf = (LeafExpression)displayExpr;
                        displayStatements.Add(new WriteProcedure("cur_line", WriteProcedure.InputFormat.String, leaf.Value));
                        break;

                    case ExpressionType.HexDirective:
                        currentFormat = WriteProcedure.NumberFormat.Hexadecimal;
                        break;

                    case ExpressionType.DecDirective:
                        currentFormat = WriteProcedure.NumberFormat.Decimal;
                        break;

                    case ExpressionType.BinDirective:
                        currentFormat = WriteProcedure.NumberFormat.Binary;
                        break;

                    case ExpressionType.CycleDirective:
                        displayStatements.Add(new WriteProcedure("cur_line", WriteProcedure.InputFormat.Identifier, "cycles"));
                        break;

                    default:
                        // Expansion is forced on so the argument always reduces to a signal
                        // reference; any helper assignments it needs go into the main statement
                        // collection, not the display one.
                        Expression newExpr = ConvertExpression(statements, displayExpr, true);
                        // A signed argument under $dec is written signed.
                        WriteProcedure.NumberFormat format = currentFormat == WriteProcedure.NumberFormat.Decimal && displayExpr.Signed ? WriteProcedure.NumberFormat.DecimalSigned : currentFormat;
                        // Only signal references can be printed; an argument that is not one is
                        // rejected.
                        if (newExpr is SignalReferenceExpression)
                        {
                            SignalReferenceExpression sigRef = (SignalReferenceExpression)newExpr;
                            // A register is printed as its read signal, then a "/", then its write
                            // signal, so both the current and the next value appear on one line.
                            if (sigRef.Signal is RegisterReadSignal)
                            {
                                RegisterSignal registerSignal = (RegisterSignal)sigRef.Signal;
                                displayStatements.Add(new WriteProcedure("cur_line", registerSignal.Register.ReadSignal, format));
                                displayStatements.Add(new WriteProcedure("cur_line", WriteProcedure.InputFormat.String, "/"));
                                displayStatements.Add(new WriteProcedure("cur_line", registerSignal.Register.WriteSignal, format));
                            }
                            else
                            {
                                displayStatements.Add(new WriteProcedure("cur_line", sigRef.Signal, format));
                            }
                        }
                        else
                        {
                            throw new NotSupportedException("Display argument could not be converted to a signal reference");
                        }
                        break;
                }
            }
            // Each directive ends by writing the accumulated line to the display file.
            displayStatements.Add(new WriteLineProcedure("cur_line", "display_file"));
        }
        public void Convert(StatementCollection statements, Peltatro.Gezel.Model.Expression expr, bool expandExpression)
        {
            // The collection is required because the converted statements are appended to it.
            if (statements == null)
                throw new NullReferenceException();
            // The resulting expression is not returned, so this entry point is used only for the
            // statements and bookkeeping it leaves behind.
            ConvertExpression(statements, expr, expandExpression);
        }

    }
}
