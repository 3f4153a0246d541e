/*
 * Models indexing into an array expression for VHDL output, in one of two forms: a single
 * position, whose result is the child's element type, or a slice between two static integer
 * bounds, whose result is a new type of the child's type id and inclusive width. The ranged flag
 * picks which fields are live. SetActualType converts the index expressions to integer and
 * resolves the child with its own type. GetPossibleTypes offers only the type fixed at
 * construction, and ToString renders child(index) or a to/downto slice.
 */
using System;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class ArrayIndexExpression : Expression
    {
        /// <summary>
        /// The indexed array expression; its Type must be an ArrayType, since the constructors cast
        /// it to read the element type or the array type.
        /// </summary>
        private Expression child;
        /// <summary>
        /// Slice bounds are set only by the ranged constructors and position only by the
        /// single-index ones; the ranged flag tells SetActualType, GetPossibleTypes and ToString
        /// which of these to read.
        /// </summary>
        private Expression to;
        private Expression from;
        private Expression position;
        bool ranged = false;
        private bool ascending = false;
        Dictionary<Type, Type> possibleTypeMap = new Dictionary<Type, Type>();

        public Expression Child 
        {
            get { return child; }
        }

        public ArrayIndexExpression(IComponent parentContainer, Expression child, Expression position, GezelType elementGezelType) : 
            this(parentContainer, child, position, elementGezelType, null)
        {
        }

        /// <summary>
        /// Single-position form: the result type is the child's element type, and the cast throws
        /// InvalidCastException when the child's type is not an ArrayType.
        /// </summary>
        public ArrayIndexExpression(IComponent parentContainer, Expression child, Expression position, GezelType elementGezelType, Gezel.Model.Expression expr) :
            base(parentContainer, ((ArrayType) child.Type).ElementType, elementGezelType, expr)
        {
            this.child = child;
            this.position = position;
            ranged = false;
            System.Diagnostics.Debug.Assert(child.Type is ArrayType);
            Type = ((ArrayType)child.Type).ElementType;
        }

        public ArrayIndexExpression(Expression child, Expression to, Expression from, GezelType elementGezelType) :
            this(child, to, from, false, elementGezelType)
        {
        }

        /// <summary>
        /// Builds a slice with a null parent container and no source expression.
        /// </summary>
        public ArrayIndexExpression(Expression child, Expression to, Expression from,
            bool ascending, GezelType elementGezelType) :
            this(null, child, to, from, ascending, elementGezelType, null)
        {
        }

        public ArrayIndexExpression(IComponent parentContainer, Expression child, Expression to, Expression from,
            GezelType elementGezelType, Gezel.Model.Expression expr) :
            this(parentContainer, child, to, from, false, elementGezelType, expr)
        {
        }

        /// <summary>
        /// Ranged form: both bounds must be static integers, and the width is inclusive and
        /// independent of their order, e.g. to = 0 and from = 7 give max 7, min 0 and a width of 7
        /// - 0 + 1 = 8. The base first receives the child's array type, which is then replaced by
        /// this new type.
        /// </summary>
        public ArrayIndexExpression(IComponent parentContainer, Expression child, Expression to, Expression from, 
            bool ascending, GezelType elementGezelType, Gezel.Model.Expression expr) :
            base(parentContainer, (ArrayType) child.Type, elementGezelType, expr)
        {
            int toIndex = GetIndex(to);
            int fromIndex = GetIndex(from);
            int max = System.Math.Max(toIndex, fromIndex);
            int min = System.Math.Min(toIndex, fromIndex);
            Type = Types.Types.CreateType(child.Type.TypeId, max - min + 1);

            this.child = child;
            this.to = to;
            this.from = from;
            ranged = true;
            this.ascending = ascending;
        }

        /// <summary>
        /// From an expression, retrieve the integer value (width test presented in vhdl).
        /// </summary>
        private int GetIndex(Expression e)
        {
            string msg;

            // Accepts a literal constant or a reference to a declared constant; any other
            // expression throws VhdlModelException, so slice bounds must be known during
            // conversion.
            if (e is ConstantExpression)
            {
                ConstantExpression ce = (ConstantExpression) e;
                return ce.GetValue();
            }
            else if (e is ConstantReferenceExpression)
            {
                ConstantReferenceExpression cre = (ConstantReferenceExpression) e;
                return cre.Constant.GetValue();
            }
            else
            {
                msg = "Only simple static integer values supported for VHDL conversion of index expressions";
                throw new VhdlModelException(msg);
            }
        }

        public override string ToString()
        {
            // A single index renders as child(position); a descending slice puts from before to,
            // e.g. from 7 and to 0 give x(7 downto 0).
            if (!ranged)
                return String.Format("{0}({1})", child.ToString(), position.ToString());
            else
            {
                if (ascending)
                    return String.Format("{0}({2} to {1})", child.ToString(), from.ToString(), to.ToString());
                else
                    return String.Format("{0}({1} downto {2})", child.ToString(), from.ToString(), to.ToString());
            }
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            // Fails without adding a message when no type was computed.
            if (Type == Types.Types.Undefined) return false;
            return true;
        }

        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Types.Type type)
        {
            // Index expressions are resolved to the integer type created with width 1.
            Type tInteger = Types.Types.CreateType(Types.Types.Integer, 1);
            TypeConversionResult conv;
            
            if (ranged)
            {
                // A slice's type was fixed at construction, so only that exact type may be
                // requested.
                if (type != this.Type)
                    throw new VhdlModelException("error resolving array index type");
                
                // Each bound is wrapped in whatever conversion reaches integer, and the field is
                // replaced before it is resolved, so the resolved tree and later ToString output
                // include that conversion.
                conv = TypeConverter.GetConversion(to.GetPossibleTypes(), tInteger);
                to = ConversionBuilder.ApplyConversion(conv, ParentContainer, entity, process, to);
                to.SetActualType(entity, process, statements, tInteger);

                conv = TypeConverter.GetConversion(from.GetPossibleTypes(), tInteger);
                from = ConversionBuilder.ApplyConversion(conv, ParentContainer, entity, process, from);
                from.SetActualType(entity, process, statements, tInteger);
                child.SetActualType(entity, process, statements, child.Type);
            }
            else
            {
                // The requested type is not compared with Type here; only the position is
                // converted to integer and resolved.
                conv = TypeConverter.GetConversion(position.GetPossibleTypes(), tInteger);
                position = ConversionBuilder.ApplyConversion(conv, ParentContainer, entity, process, position);
                position.SetActualType(entity, process, statements, tInteger);
                // Both forms resolve the child, keeping the child's own array type.
                child.SetActualType(entity, process, statements, child.Type);
            }
        }

        public override TypeSet GetPossibleTypes()
        {
            // Both forms offer only the type computed in the constructor; the debug assertions
            // check that both bounds can be integers.
            if (ranged)
            {
                System.Diagnostics.Debug.Assert(to.GetPossibleTypes().Contains(Types.Types.Integer));
                System.Diagnostics.Debug.Assert(from.GetPossibleTypes().Contains(Types.Types.Integer));
                return new TypeSet(Type);
            }
            else
            {                
                return new TypeSet(Type);
            }
        }
    }
}
