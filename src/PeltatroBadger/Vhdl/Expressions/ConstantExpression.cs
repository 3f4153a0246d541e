/*
 * Holds a literal as text together with the candidate VHDL types it may take. Single-type
 * constructors fix Type and a one-entry candidate set; multi-type constructors leave Type
 * undefined until SetActualType picks one. After the first resolution, further SetActualType calls
 * must request the same type or throw. ToString quotes one-character std_logic values, e.g. "1"
 * becomes '1'.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Math;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class ConstantExpression : Expression
    {
        private String value;
        /// <summary>
        /// Candidate types returned by GetPossibleTypes; the field itself is returned, not a copy.
        /// </summary>
        private TypeSet types = new TypeSet();

        public String Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public int GetValue()
        {
            // Converts the stored text through Peltatro.Math.Integer to an int;
            // ArrayIndexExpression reads slice bounds this way.
            return new Peltatro.Math.Integer(value).ToInt();            
        }

        /// <summary>
        /// Single type constructor
        /// </summary>
        public ConstantExpression(IComponent parentContainer, String value, Type type, GezelType gezelType) : base(parentContainer, type, gezelType)
        {
            this.value = value; 
            types.Add(type);
        }

        /// <summary>
        /// Convenience form for plain integers: a 32-bit Integer type, no parent container and no
        /// Gezel type.
        /// </summary>
        public ConstantExpression(int integerValue)
            : this(null, integerValue.ToString(), new Types.Integer(32), null)
        {
        }

        public ConstantExpression(IComponent parentContainer, String value, Type type, GezelType gezelType, Gezel.Model.Expression expr) : base(parentContainer, type, gezelType, expr)
        {
            this.value = value;
            types.Add(type);
        }

        /// <summary>
        /// Multi type constructor
        /// </summary>
        public ConstantExpression(IComponent parentContainer, String value, Type[] types) : 
            base(parentContainer, new UndefinedType(), null)
        {
            // Type starts as UndefinedType, so VerifyType fails until SetActualType chooses one of
            // these candidates.
            this.value = value;
            this.types.AddRange(types);
        }

        public ConstantExpression(IComponent parentContainer, String value, Type[] types, Gezel.Model.Expression expr) :
            base(parentContainer, new UndefinedType(), null, expr)
        {
            this.value = value;
            this.types.AddRange(types);
        }

        /// <summary>
        /// Type-Checking (after type resolution)
        /// </summary>
        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            if (Type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(String.Format("no type set for constant '{0}'", value)));
                return false;
            }
            // The inherited verified flag is set only when a type is present.
            verified = true;
            return true;
        }

        /// <summary>
        /// Type resolution interface -- go down the tree and write into the fields given by ITypedComponent.
        /// The type to set is known in advance (comes from the top), so we can resolve overloaded
        /// operators etc.
        /// </summary>
        public override void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            // Resolution happens once; a repeated call with the same type is a no-op, and any
            // other type throws a plain Exception.
            if (resolved)
            {
                if (Type != type) throw new Exception();
                else return;
            }
            // The cast to object compares references, so any == overload on Type is bypassed when
            // checking for null.
            if ((object)type == null) throw new NullReferenceException();
            Type = type;
            resolved = true;
        }

        public override TypeSet GetPossibleTypes()
        {
            return types;
        }

        public override string ToString()
        {
            // Placeholder text when no type has been chosen yet.
            if (Type == Types.Types.Undefined) return "TYPE IS NULL";
            if (Type.TypeId == Types.Types.StdLogic && (value.Length == 1))
                return "'" + value + "'";
            return value;
        }
    }
}
