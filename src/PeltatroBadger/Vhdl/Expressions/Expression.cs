/*
 * The abstract base keeps what every expression node shares: its parent container, its current
 * VHDL type, its GEZEL type, and the GEZEL expression it came from. Subclasses build the type set
 * and set the final type themselves, through the public Type setter. BinaryExpression, for
 * example, wraps its children and then sets both Type and resolved.
 */
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;
using Type = Peltatro.Badger.Vhdl.Types.Type;
using TypeSet = Peltatro.Badger.Vhdl.Types.TypeSet;

namespace Peltatro.Badger.Vhdl.Expressions
{
    /// <summary>
    /// Base of all VHDL expressions. Type resolution asks GetPossibleTypes, then fixes one with
    /// SetActualType; the text comes from ToString.
    /// </summary>
    public abstract class Expression : ITypedComponent
    {
        private IComponent parentContainer;
        private Type type;
        private GezelType gezelType;
        private Peltatro.Gezel.Model.Expression source;

        /// <summary>
        /// Subclasses set these flags. BinaryExpression checks resolved so that a repeated
        /// SetActualType does nothing for an equal type and throws for a different one, and so that
        /// GetPossibleTypes returns only the fixed type.
        /// </summary>
        protected bool resolved;
        protected bool verified;

        protected Expression(IComponent parentContainer, Type type, GezelType gezelType)
            : this(parentContainer, type, gezelType, null)
        {
        }

        /// <summary>
        /// source is the GEZEL expression this one was converted from, if any.
        /// </summary>
        protected Expression(IComponent parentContainer, Type type, GezelType gezelType, Peltatro.Gezel.Model.Expression source)
        {
            this.parentContainer = parentContainer;
            this.type = type;
            this.gezelType = gezelType;
            this.source = source;
        }

        public IComponent ParentContainer
        {
            get { return parentContainer; }
        }

        public Type Type
        {
            get { return type; }
            // The setter is public because subclasses assign the chosen type here from inside
            // SetActualType, after their children are converted.
            set { type = value; }
        }

        public GezelType GezelType
        {
            get { return gezelType; }
        }

        public Peltatro.Gezel.Model.Expression Source
        {
            get { return source; }
        }

        public abstract TypeSet GetPossibleTypes();

        public abstract void SetActualType(Entity entity, Process process, StatementCollection statements, Type type);

        public virtual bool VerifyType(ref List<VerifyMessage> messages)
        {
            // The default check only confirms that a type was set and adds no message.
            // BinaryExpression overrides it to report the missing type and to verify its children.
            return type != Types.Types.Undefined;
        }
    }
}
