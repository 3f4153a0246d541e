namespace Peltatro.Gezel.Model.Errors
{
    /// <summary>
    /// Represents a warning when analyzing the GEZEL model and a warning is raised.
    /// Typical: Unused register value, unused entity from a statement
    /// </summary>
    public class VerificationWarning
    {
        /// <summary>
        /// Message emitted with this warning.
        /// </summary>
        protected ErrorMessage errorMessage;

        public ErrorMessage ErrorMessage { get { return errorMessage; } }

        /// <summary>
        /// Create a warning with a specific <c>ErrorMessage</c> attached.
        /// </summary>
        public VerificationWarning(ErrorMessage message) 
        { 
            errorMessage = message;
        }

        /// <summary>
        /// Create an <c>unspecified</c> warning.
        /// </summary>
        public VerificationWarning(){
            errorMessage = new ErrorMessage("Unspecified warning");
        }

        /// <summary>
        /// The string representation of this <c>VerificationWarning</c>.
        /// </summary>
        public override string ToString()
        {
            return errorMessage.ToString();
        }
    }
}
