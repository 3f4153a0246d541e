using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A named group of expressions of a datapath that a controller runs together in one clock
    /// cycle. It may declare one local signal and one local register.
    /// </summary>
    public class SignalFlowGraph : AbstractEntity<Datapath>, IVerifiable
    {
        private readonly List<Expression> expressions;
        private Signal signal = null;
        private Register register = null;

        public SignalFlowGraph(Datapath parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            expressions = new List<Expression>();
        }

        /// <summary>
        /// The expressions in source order.
        /// </summary>
        public List<Expression> Expressions
        {
            get { return expressions; }
        }

        public Signal Signal
        {
            get { return signal; }
            set { signal = value; }
        }

        public Register Register
        {
            get { return register; }
            set { register = value; }
        }

        /// <summary>
        /// The expressions get the datapath and this graph as arguments, which is how an
        /// assignment knows it is inside a graph. The local signal and register are checked after
        /// the expressions have recorded their definers.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, startPosition);
            foreach (Expression expression in expressions)
                expression.Verify(ref errors, ref warnings, parent, this);
            if (signal != null)
                signal.Verify(ref errors, ref warnings);
            if (register != null)
                register.Verify(ref errors, ref warnings);
        }

        /// <summary>
        /// Clones the expressions and the local signal and register, which then belong to the new
        /// datapath.
        /// </summary>
        public SignalFlowGraph Clone(Datapath newParent)
        {
            SignalFlowGraph cloned = new SignalFlowGraph(newParent, localName, startPosition, endPosition);
            foreach (Expression expression in expressions)
                cloned.expressions.Add(expression.Clone());
            if (signal != null)
                cloned.signal = signal.Clone(newParent);
            if (register != null)
                cloned.register = register.Clone(newParent);
            return cloned;
        }
    }
}
