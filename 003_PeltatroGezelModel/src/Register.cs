using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A register of a datapath, or the local register of a signal flow graph. Like a signal it
    /// records the expressions that assign it.
    /// </summary>
    public class Register : AbstractEntity<CommonEntity>, ISignalEntity, IVerifiable
    {
        private readonly int width;
        private readonly bool signed;
        private readonly List<Expression> definers;
        private readonly Dictionary<Expression, SignalFlowGraph> definingSignalFlowGraphs;

        public Register(Datapath parent, string name, int width, bool signed, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            this.width = width;
            this.signed = signed;
            definers = new List<Expression>();
            definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
        }

        public int Width
        {
            get { return width; }
        }

        public bool Signed
        {
            get { return signed; }
        }

        public List<Expression> Definers
        {
            get { return definers; }
        }

        public Dictionary<Expression, SignalFlowGraph> DefiningSignalFlowGraphs
        {
            get { return definingSignalFlowGraphs; }
        }

        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
        }

        /// <summary>
        /// Only the declaration is copied; definers are filled in again when the clone is verified.
        /// </summary>
        public Register Clone(Datapath newParent)
        {
            return new Register(newParent, localName, width, signed, startPosition, endPosition);
        }
    }
}
