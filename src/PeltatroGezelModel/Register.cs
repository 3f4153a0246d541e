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

        /// <summary>
        /// Runs after the datapath has made its nets, so a child out port bound to this register
        /// is the driving end of one of them. A register with no driver only keeps its value, which
        /// gives a warning.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, startPosition);
            bool drivenByChild = false;
            foreach (Datapath.Net net in ((Datapath)parent).Nets)
                if (net.InPort == this)
                    drivenByChild = true;
            if (drivenByChild && definers.Count > 0)
                errors.Add(new VerificationError(VerificationErrorType.UnspecifiedError, ErrorMessage.About("Register ", this, " has multiple definers")));
            else if (!drivenByChild && definers.Count == 0)
                warnings.Add(new VerificationWarning(ErrorMessage.About("Register ", this, " is never assigned and keeps its initial value")));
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
