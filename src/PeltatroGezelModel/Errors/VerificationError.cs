namespace Peltatro.Gezel.Model.Errors
{
    /// <summary>
    /// An error found when checking a parsed design.
    /// </summary>
    public class VerificationError
    {
        private readonly VerificationErrorType type;

        /// <summary>
        /// Message emitted with this error.
        /// </summary>
        protected ErrorMessage errorMessage;

        public VerificationErrorType Type { get { return type; } }

        public ErrorMessage ErrorMessage { get { return errorMessage; } }

        /// <summary>
        /// Create an error whose message is the name of its type.
        /// </summary>
        public VerificationError(VerificationErrorType type)
            : this(type, new ErrorMessage(type.ToString()))
        {
        }

        public VerificationError(VerificationErrorType type, ErrorMessage message)
        {
            this.type = type;
            errorMessage = message;
        }

        /// <summary>
        /// The string representation of this <c>VerificationError</c>.
        /// </summary>
        public override string ToString()
        {
            return errorMessage.ToString();
        }
    }
}
