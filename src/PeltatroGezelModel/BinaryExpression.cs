/*
 * Represents a two-operand node of the expression tree, used for arithmetic, bitwise, comparison,
 * shift, concatenation and assignment. Width and sign are computed on demand from the two
 * children, so they are only meaningful once the leaves beneath them have been verified and
 * resolved. Verify checks both children before checking the node itself. For an assignment it then
 * records the right-hand side as a definer of the target signal, register or output port, together
 * with its signal flow graph, and reports targets that cannot be assigned. ToString rebuilds
 * source text and puts parentheses around nested binary and ternary operands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    public class BinaryExpression : Expression
    {

        // LeftChild attribute
        private Expression leftChild;
        /// <summary>
        /// Setters are protected, so only subclasses can replace an operand after construction; the
        /// protected parameterless constructor leaves both operands null.
        /// </summary>
        public Expression LeftChild {
            get { return leftChild; }
            protected set { leftChild = value; }
        }

        // RightChild attribute
        private Expression rightChild;
        public Expression RightChild {
            get { return rightChild; }
            protected set { rightChild = value; }
        }

        public override bool Signed {
            get {
                // Comparisons always yield an unsigned result; every other operator is signed when
                // either operand is signed, so an unsigned 8-bit value plus a signed 4-bit value
                // gives a signed result.
                switch (this.ExpressionType) {
                    
                    case ExpressionType.Eq:
                    case ExpressionType.Neq:
                    case ExpressionType.Lt:
                    case ExpressionType.Gt:
                    case ExpressionType.Lte:
                    case ExpressionType.Gte:
                        return false; // server is undefined but false has an empirical sense.
                    default:
                        return LeftChild.Signed || RightChild.Signed;

                }
            }
        }

        public override int Width {
            get {
                // Result widths depend on the operator: concatenation adds the operand widths (4
                // and 8 bits give 12), comparisons give a single bit, and every other operator
                // takes the wider operand (8 and 4 give 8).
                switch(ExpressionType) {
                    case ExpressionType.Concatenation:
                        return LeftChild.Width + RightChild.Width;
                    case ExpressionType.ShiftLeft:
                        // The left operand grows by the largest shift the right operand can
                        // encode: with an 8-bit left operand and a 3-bit shift amount, 1 << 3 = 8,
                        // so the result is 8 + 8 = 16 bits.
                        return LeftChild.Width + (1 << RightChild.Width);
                    case ExpressionType.Eq:
                    case ExpressionType.Neq:
                    case ExpressionType.Lt:
                    case ExpressionType.Gt:
                    case ExpressionType.Lte:
                    case ExpressionType.Gte:
                        return 1;
                    default:
                        return System.Math.Max(LeftChild.Width, RightChild.Width);
                        
                }
            }
        }

        /// <summary>
        /// Leaves the node with the Unknown type and no operands; subclasses must set LeftChild and
        /// RightChild before any width, sign, clone or traversal call, because all of them
        /// dereference the operands.
        /// </summary>
        protected BinaryExpression () : base(ExpressionType.Unknown) {
            LeftChild = null;
            RightChild = null;
        }
        
        public BinaryExpression(ExpressionType exprType, Expression left, Expression right) : base(exprType) {
            LeftChild = left;
            RightChild = right;
        }

        public BinaryExpression (ExpressionType exprType, Expression left, Expression right, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition) {
            LeftChild = left;
            RightChild = right;
        }
        public override Expression Clone() {
            // Deep copy: both subtrees are cloned and the source positions are kept, so the copy
            // shares no child nodes with this one.
            return new BinaryExpression(ExpressionType, LeftChild.Clone(), RightChild.Clone(), startPosition, endPosition);
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            // An assignment's target is written, not read, so only the right side contributes
            // dependencies: for a = b + c the list gains b and c but not a.
            if (ExpressionType == ExpressionType.Assignment) {
                RightChild.GetDependentLeafExpressions(ref leafExpressions);
            }
            else {
                LeftChild.GetDependentLeafExpressions(ref leafExpressions);
                RightChild.GetDependentLeafExpressions(ref leafExpressions);
            }
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter)
        {
            // Pre-order walk: the delegate sees this node and its parent first, then the left
            // subtree, then the right subtree, and each subtree is told that this node is its
            // parent.
            expressionDelegate.Invoke(this, parent, parameter);
            LeftChild.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
            RightChild.RecursivilyInvokeDelegate(expressionDelegate, this, parameter);
        }
        
        public override string ToString() {
            string operation;
            switch (this.ExpressionType) {
                case ExpressionType.Add:
                    operation = "+";
                    break;
                case ExpressionType.Sub:
                    operation = "-";
                    break;
                case ExpressionType.Mul:
                    operation = "*";
                    break;
                case ExpressionType.Div:
                    operation = "/";
                    break;
                case ExpressionType.Mod:
                    operation = "%";
                    break;
                case ExpressionType.Assignment:
                    operation = "=";
                    break;
                case ExpressionType.Neq:
                    operation = "!=";
                    break;
                case ExpressionType.Eq:
                    operation = "==";
                    break;
                case ExpressionType.Gt:
                    operation = ">";
                    break;
                case ExpressionType.Gte:
                    operation = ">=";
                    break;
                case ExpressionType.Lt:
                    operation = "<";
                    break;
                case ExpressionType.Lte:
                    operation = "<=";
                    break;
                case ExpressionType.And:
                    operation = "&";
                    break;
                case ExpressionType.Ior:
                    operation = "|";
                    break;
                case ExpressionType.Xor:
                    operation = "^";
                    break;
                case ExpressionType.ShiftLeft:
                    operation = "<<";
                    break;
                case ExpressionType.ShiftRight:
                    operation = ">>";
                    break;
                case ExpressionType.Concatenation:
                    operation = "#";
                    break;
                default:
                    // Any other type, such as the Unknown type set by the protected constructor,
                    // has no printable operator.
                    throw new NotImplementedException();
            }
            // Nested binary and ternary operands are wrapped in parentheses so the printed text
            // keeps the tree's grouping; the sides of an assignment never are.
            // The parser stores the operands of a # b swapped, so b is the left child.
            Expression left = ExpressionType == ExpressionType.Concatenation ? RightChild : LeftChild;
            Expression right = ExpressionType == ExpressionType.Concatenation ? LeftChild : RightChild;
            // For (a + b) * c the left operand is binary, so it prints as "(a + b) * c"; leaves
            // and unary operands print without parentheses.
            bool parenthesizeLeft = ExpressionType != ExpressionType.Assignment && (left is BinaryExpression || left is TernaryExpression);
            bool parenthesizeRight = ExpressionType != ExpressionType.Assignment && (right is BinaryExpression || right is TernaryExpression);
            if (parenthesizeLeft && parenthesizeRight)
                return String.Format("({0}) {1} ({2})", left.ToString(), operation, right.ToString());
            else if (parenthesizeRight)
                return String.Format("{0} {1} ({2})", left.ToString(), operation, right.ToString());
            else if (parenthesizeLeft)
                return String.Format("({0}) {1} {2}", left.ToString(), operation, right.ToString());
            else
                return String.Format("{0} {1} {2}", left.ToString(), operation, right.ToString());
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {
            // Children are verified first so that identifier leaves resolve their ReferencedEntity
            // before VerifyAssignmentExpression reads it on the left-hand side.
            LeftChild.Verify(ref errors, ref warnings, arguments);
            RightChild.Verify(ref errors, ref warnings, arguments);
            if (this.ExpressionType == ExpressionType.Assignment) {
                VerifyAssignmentExpression(errors, ref warnings, arguments);
            }
            // Division is still accepted; it only adds a warning, so verification does not fail
            // because of it.
            if (this.ExpressionType == ExpressionType.Div) {
                ErrorMessage msg = new ErrorMessage();
                msg.AddString(
                    @"Divison (operator /) is not part of the synthetizable subset of VHDL.");
                msg.AddString(@"You will not be able to synthetize this design.");
                VerificationWarning warning = new VerificationWarning(msg);
                warnings.Add(warning);
            }

        }

        /// <summary>
        /// Expects arguments[1] to be the enclosing SignalFlowGraph (arguments[0] is the Datapath
        /// that identifier leaves use). On success the right-hand expression is appended to the
        /// target's Definers and mapped to this graph in DefiningSignalFlowGraphs; each rejected
        /// case adds one error and records nothing.
        /// </summary>
        private void VerifyAssignmentExpression(List<VerificationError> errors, ref List<VerificationWarning> warnings, object[] arguments) {

            // first make sure we are within a sfg...
            if (arguments[1] == null || !(arguments[1] is SignalFlowGraph))
            {
                ErrorMessage message = new ErrorMessage("Assignment to '" + LeftChild + "' outside a signal flow graph at ");
                message.AddPosition(StartPosition);
                errors.Add(new VerificationError(VerificationErrorType.ExpressionAssignmentOutsideSfg, message));
            }
            else {
                SignalFlowGraph sfg = arguments[1] as SignalFlowGraph;

                // left hand side must be a leaf expression representing an identifier
                LeafExpression leftHandOperand = LeftChild as LeafExpression;
                // Anything other than a bare identifier, such as a range, a cast or a constant, is
                // rejected here.
                if (leftHandOperand == null || leftHandOperand.ExpressionType != ExpressionType.Identifier) {

                    ErrorMessage message = new ErrorMessage();
                    message.AddString("Invalid left hand side of assignment expression found at ");
                    message.AddPosition(StartPosition);

                    errors.Add(new VerificationError(VerificationErrorType.ExpressionLeftHandSideNotAssignable, message));

                }
                else { // if LHS is a LeafExpression then Datapath has run its verification on it
                       // and it should have a ReferencedEntity

                    ITypedEntity identifiedEntity = leftHandOperand.ReferencedEntity;

                    // The three assignable kinds are handled the same way, and the RightChild
                    // object itself is the key stored in DefiningSignalFlowGraphs.
                    if (identifiedEntity is Signal) {
                        Signal s = identifiedEntity as Signal;
                        s.Definers.Add(RightChild);
                        s.DefiningSignalFlowGraphs[RightChild] = sfg;
                    }// OK so this signal is defined here
                    else if (identifiedEntity is Register) {
                        Register r = identifiedEntity as Register;
                        r.Definers.Add(RightChild);
                        r.DefiningSignalFlowGraphs[RightChild] = sfg;
                    }// OK so this seems to be instruction variable (register)
                    else if (identifiedEntity is OutPort) {
                        OutPort o = identifiedEntity as OutPort;
                        o.Definers.Add(RightChild);
                        o.DefiningSignalFlowGraphs[RightChild] = sfg;
                    }// OK so this outport is defined here
                    else if (identifiedEntity is InPort) {
                        // An input port is reported as not assignable, with the assignment's start
                        // position.
                        ErrorMessage message = new ErrorMessage(@"Cannot assign port (direction in) at '");
                        message.AddPosition(StartPosition);
                        message.AddString(@"'");
                        errors.Add(new VerificationError(
                            VerificationErrorType.ExpressionLeftHandSideNotAssignable,
                            message)
                        );
                    }
                    else {
                        // the referenced entity is not only of unknown type,
                        // there is none, which should definetly not happen now, but who knows
                        if (identifiedEntity == null) {
                            // This branch is reached when the leaf's own lookup failed; that leaf
                            // has already added an invalid-identifier error, and this adds a
                            // second, UnknownIdentifier error for the assignment.
                            ErrorMessage message = new ErrorMessage(@"Unknown identifier '");
                            message.AddString(leftHandOperand.Value);
                            message.AddString("' found at '");
                            message.AddPosition(StartPosition);
                            message.AddString(@"'");
                            errors.Add(new VerificationError(VerificationErrorType.UnknownIdentifier, message));
                        }
                        else
                        {
                            // A lookup table or a constant.
                            ErrorMessage message = new ErrorMessage("Cannot assign '" + leftHandOperand.Value + "' at ");
                            message.AddPosition(StartPosition);
                            errors.Add(new VerificationError(VerificationErrorType.ExpressionLeftHandSideNotAssignable, message));
                        }
                    }

                }// end LHS identifier

            }// end inside sfg

        }// end VA

    }
}
