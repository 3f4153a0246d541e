/*
 * A named VHDL signal with a fixed type. Resolution offers only that type and rejects any other,
 * so an assigned value must be converted to it. Each SignalAssignmentStatement registers itself
 * with its target from its own constructor. Port and RegisterSignal build on this class.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// A VHDL signal, declared as "signal name : type;". It takes only its own type.
    /// </summary>
    public class Signal : IDeclarativeItem, ITypedComponent
    {
        /// <summary>
        /// This counter is shared by all signals. Each unnamed helper takes the next number, so the
        /// first is sig_0 and the next sig_1.
        /// </summary>
        private static int uniqueNumber = 0;

        private string name;
        private Type type;
        private GezelType gezelType;
        /// <summary>
        /// The list is filled by each SignalAssignmentStatement whose target is this signal, as
        /// that statement is constructed.
        /// </summary>
        private List<SignalAssignmentStatement> assignments = new List<SignalAssignmentStatement>();

        /// <summary>
        /// A helper signal; it gets a generated name.
        /// </summary>
        public Signal(Type type, GezelType gezelType)
            : this(type, gezelType, "sig_" + uniqueNumber++)
        {
        }

        public Signal(Type type, GezelType gezelType, string name)
        {
            this.type = type;
            this.gezelType = gezelType;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            // Write and ToString read the name when they are called, so renaming a signal before
            // output changes both its declaration and its references.
            set { name = value; }
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        public GezelType GezelType
        {
            get { return gezelType; }
        }

        public IAttribute EventAttribute
        {
            // Each read builds a new boolean attribute object for this signal.
            get { return new SignalAttribute(this, new Types.Boolean(), "event"); }
        }

        /// <summary>
        /// Called by each assignment statement that drives this signal.
        /// </summary>
        public virtual void AddAssignmentStatement(SignalAssignmentStatement statement)
        {
            assignments.Add(statement);
        }

        public virtual TypeSet GetPossibleTypes()
        {
            // The set has a single element, so TypeConverter must reach exactly this type, width
            // included.
            return new TypeSet(type);
        }

        public virtual void SetActualType(Entity entity, Process process, StatementCollection statements, Type type)
        {
            // The comparison uses Type equality, which needs the same TypeId and the same width.
            // An unsigned of width 4 offered to an unsigned signal of width 8 therefore throws.
            if (type != this.type)
                throw new TypeResolveException(string.Format("Signal '{0}' of type {1} cannot take type {2}", name, this.type, type));
        }

        public virtual bool VerifyType(ref List<VerifyMessage> messages)
        {
            return type != Types.Types.Undefined;
        }

        public void Write(IndentedTextWriter writer)
        {
            // Type.ToString gives only the type mark, for example "signal sig_0 : std_logic;".
            writer.WriteLine("signal {0} : {1};", name, type);
        }

        public override string ToString()
        {
            // A signal used inside expression text prints as its bare name.
            return name;
        }
    }
}
