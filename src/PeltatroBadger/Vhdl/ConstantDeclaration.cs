/*
 * Models a VHDL constant for the generated code: it records a value and its candidate types,
 * settles on one type during resolution, checks that a type was found, and prints the declaration.
 * The constructor that generates a name leaves the type undefined unless there is exactly one
 * candidate, so SetActualType must run before Write. The named constructor starts out already
 * resolved. Process.AddDeclarativeItem skips duplicates, so every reference to one instance shares
 * a single declaration.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// A constant, declared in an entity or a process. Every reference shares its type, which is
    /// fixed by the first resolution.
    /// </summary>
    public class ConstantDeclaration : IDeclarativeItem, IProcessDeclarativeItem, ITypedComponent
    {
        /// <summary>
        /// Shared by all instances and never reset in this class, so generated names run const_0,
        /// const_1 and so on across the whole run.
        /// </summary>
        private static int uniqueNumber = 0;

        private string name;
        private TypeSet possibleTypes;
        private Type type;
        private GezelType gezelType;
        private Peltatro.Math.Integer value;
        /// <summary>
        /// Set once a type is fixed; after that, SetActualType accepts only that same type.
        /// </summary>
        private bool resolved;

        /// <summary>
        /// A constant with a generated name, of one of possibleTypes.
        /// </summary>
        public ConstantDeclaration(TypeSet possibleTypes, GezelType gezelType, Peltatro.Math.Integer value)
        {
            this.name = "const_" + uniqueNumber++;
            this.possibleTypes = possibleTypes;
            // Even with a single candidate, resolved stays false, so the first SetActualType may
            // still replace this type.
            this.type = possibleTypes.Count == 1 ? possibleTypes[0] : new UndefinedType();
            this.gezelType = gezelType;
            this.value = value;
        }

        public ConstantDeclaration(Type type, GezelType gezelType, string name, Peltatro.Math.Integer value)
        {
            this.name = name;
            this.possibleTypes = new TypeSet(type);
            this.type = type;
            this.gezelType = gezelType;
            this.value = value;
            this.resolved = true;
        }

        public string Name
        {
            get { return name; }
        }

        public Type Type
        {
            get { return type; }
        }

        public GezelType GezelType
        {
            get { return gezelType; }
        }

        public int GetValue()
        {
            return value.ToInt();
        }

        public TypeSet GetPossibleTypes()
        {
            return possibleTypes;
        }

        public void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            // Example: a constant fixed to unsigned and later asked to be signed throws
            // TypeResolveException, while asking again for the same type passes.
            if (resolved && type != this.type)
                throw new TypeResolveException(string.Format("Constant '{0}' of type {1} cannot take type {2}", name, this.type, type));
            this.type = type;
            resolved = true;
        }

        public bool VerifyType(ref List<VerifyMessage> messages)
        {
            if (type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(string.Format("no type set for constant '{0}'", name)));
                return false;
            }
            return true;
        }

        /// <summary>
        /// "constant name : integer := 5;"; a std_logic takes '0' or '1', a vector is converted
        /// from the integer to its width.
        /// </summary>
        public void Write(IndentedTextWriter writer)
        {
            // Example: value 5 with a 4-wide vector type writes conv_std_logic_vector(5, 4); value
            // 1 with std_logic writes '1'; value 5 with integer writes plain 5.
            string text = value.ToString();
            if (type == Types.Types.StdLogic)
                text = "'" + text + "'";
            else if (type is ArrayType)
                text = string.Format("conv_std_logic_vector({0}, {1})", text, type.Width);
            writer.WriteLine("constant {0} : {1} := {2};", name, type, text);
        }
    }
}
