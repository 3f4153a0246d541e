using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A block whose behaviour is given by a library type ("iptype") set up with text parameters
    /// ("ipparm"), in the order they were written.
    /// </summary>
    public class IPBlock : Block, IVerifiable
    {
        private string ipType = null;
        private readonly List<string> ipParameters;
        private bool inSystem = false;

        public IPBlock(Model parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            ipParameters = new List<string>();
        }

        public string IpType
        {
            get { return ipType; }
            set { ipType = value; }
        }

        public List<string> IpParameters
        {
            get { return ipParameters; }
        }

        /// <summary>
        /// True if this block has been added to a system.
        /// </summary>
        public bool InSystem
        {
            get { return inSystem; }
            internal set { inSystem = value; }
        }

        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, startPosition);
            if (ipType == null)
                errors.Add(new VerificationError(VerificationErrorType.IpBlockNoType, ErrorMessage.About("IP block ", this, " has no iptype")));
        }
    }
}
