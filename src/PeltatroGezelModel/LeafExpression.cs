/*
 * Represents a tree leaf: a constant, an identifier or a string literal, with its source text held
 * in Value. Verify gives the leaf its meaning: a constant's text is parsed into an Integer, and an
 * identifier is looked up in the Datapath passed as the first argument and stored as
 * ReferencedEntity. Width and Signed read those results, so identifiers, and constants without an
 * explicit width, need a successful Verify first; string leaves support neither property. The leaf
 * is itself a typed entity, and leaves are what GetDependentLeafExpressions collects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Gezel.Model.Errors;

using Integer = Peltatro.Math.Integer;

namespace Peltatro.Gezel.Model
{
    public class LeafExpression : Expression, ITypedEntity
    {

        // Value attribute
        //
        public string value;
        public string Value {
            get { return value; }
            protected set { this.value = value; }
        }

        // ReferencedEntity attribute
        //
        private ITypedEntity referencedEntity;
        /// <summary>
        /// Stays unset until VerifyIdentifierExpression finds the name; constants and strings never
        /// set it.
        /// </summary>
        public ITypedEntity ReferencedEntity {
            get { return referencedEntity; }
        }

        // IntegerValue attribute
        //
        private Integer integerValue;
        /// <summary>
        /// Stays unset until Verify parses a constant successfully.
        /// </summary>
        public Integer IntegerValue {
            get { return integerValue; }
        }

        // signal attributes
        private bool signed;
        private int width;
        /// <summary>
        /// True only when the sized constructor supplied a width and sign; these then override what
        /// the parsed integer would report, and they also steer the parsing in Verify.
        /// </summary>
        private bool userSetWidthAndSign = false;

        // Width and Signed properties inherited from Expression

        public override int Width {
            get {
                switch(ExpressionType) {
                    case ExpressionType.Constant:
                        Debug.Assert(true);
                        // An explicitly sized constant reports its given width; otherwise the
                        // width comes from the parsed value.
                        return userSetWidthAndSign ? width : integerValue.Width;
                    case ExpressionType.Identifier:
                        // Identifiers report the resolved entity's width, so the datapath lookup
                        // in Verify must have succeeded first.
                        return referencedEntity.Width;
                    case ExpressionType.Str:
                        throw new NotSupportedException();
                    default:
                        throw new ApplicationException("internal error");
                }
            }
        }

        public override bool Signed {
            get {
                switch(ExpressionType) {
                    case ExpressionType.Constant:
                        Debug.Assert(true);
                        if (userSetWidthAndSign)
                            return signed;
                        else
                            return integerValue.Signed;
                    case ExpressionType.Identifier:
                        return referencedEntity.Signed;
                    case ExpressionType.Str:
                        throw new NotSupportedException();
                    default:
                        throw new ApplicationException("internal error");
                }
            }
        }

        public LeafExpression(ExpressionType exprType, string value) : base(exprType) {
            Value = value;
            userSetWidthAndSign = false;
        }

        public LeafExpression(ExpressionType exprType, string value, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition) {
            Value = value;
            userSetWidthAndSign = false;
        }

        /// <summary>
        /// Used for constants written with an explicit width and sign; Verify later parses the text
        /// to that width.
        /// </summary>
        public LeafExpression(ExpressionType exprType, string value, int width, bool signed, Position startPosition, Position endPosition) : this(exprType, value, startPosition, endPosition) {
            this.width = width;
            this.signed = signed;
            userSetWidthAndSign = true;
        }

        public LeafExpression(ExpressionType exprType) : base(exprType) {
            Value = null;
            userSetWidthAndSign = false;
        }

        public LeafExpression(ExpressionType exprType, Position startPosition, Position endPosition) : base(exprType, startPosition, endPosition) {
            Value = null;
            userSetWidthAndSign = false;
        }

        public override Expression Clone() {
            // The clone keeps type, text, positions and an explicit width and sign; the parsed
            // integer and the resolved entity are not carried over, so the clone needs Verify
            // again.
            if (userSetWidthAndSign)
                return new LeafExpression(ExpressionType, Value, width, signed, startPosition, endPosition);
            return new LeafExpression(ExpressionType, Value, startPosition, endPosition);
        }

        public override void GetDependentLeafExpressions(ref List<LeafExpression> leafExpressions) {
            // A leaf is its own only dependency, and constants and strings are added just as
            // identifiers are.
            leafExpressions.Add(this);
        }

        public override void RecursivilyInvokeDelegate(ExpressionDelegate expressionDelegate, Expression parent, object parameter) {
            expressionDelegate(this, parent, parameter);
        }

        public override string ToString() {
            if (ExpressionType == ExpressionType.Str)
                return String.Format("\"{0}\"", Value);
            else
                return Value;
        }

        public override void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments) {

            if (ExpressionType == ExpressionType.Identifier) {
                VerifyIdentifierExpression(errors, ref warnings, arguments);
            }
            else if (ExpressionType == ExpressionType.Constant) {
                // Integer throws several exception types for text it cannot read or fit.
                try {
                    // With an explicit size the text is parsed to that width and sign, for example
                    // 8 bits signed; otherwise Integer works out both from the text.
                    integerValue = userSetWidthAndSign ? new Integer(width, Value, signed) : new Integer(Value);
                }
                catch (Exception) {
                    // A failed parse adds one ExpressionInvalidIntegerValue error and leaves
                    // integerValue as it was.
                    var msg = new ErrorMessage();
                    msg.AddString("Cannot convert value '" + Value + "' into an integer value at ");
                    msg.AddPosition(StartPosition);
                    errors.Add(new VerificationError(VerificationErrorType.ExpressionInvalidIntegerValue, msg));
                }
            }
        }

        /// <summary>
        /// Requires arguments[0] to be the Datapath. A name the datapath does not know adds an
        /// ExpressionInvalidIdentifier error and leaves ReferencedEntity unset; an entity that is
        /// found is cast to ITypedEntity, and the cast throws if that entity is not typed.
        /// </summary>
        private void VerifyIdentifierExpression(List<VerificationError> errors, ref List<VerificationWarning> warnings, object[] arguments) {
            Debug.Assert(arguments.Length > 0);
            Debug.Assert(arguments[0] is Datapath);
            Datapath datapath = arguments[0] as Datapath;
            CommonEntity identifier = datapath.GetIdentifier(Value);
            if (identifier == null) {
                ErrorMessage message = new ErrorMessage(@"Unknown identifier '");
                message.AddString(Value);
                message.AddString("' found at '");
                message.AddPosition(StartPosition);
                errors.Add(new VerificationError(VerificationErrorType.ExpressionInvalidIdentifier, message));
            }
            else
                referencedEntity = (ITypedEntity)identifier;
        }

    }
}
