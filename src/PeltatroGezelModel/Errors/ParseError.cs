namespace Peltatro.Gezel.Model.Errors
{
    /// <summary>
    /// An error found while parsing the source text. The parser's error classes derive from it
    /// and set the message themselves.
    /// </summary>
    public class ParseError
    {
        private readonly ParseErrorType type;

        /// <summary>
        /// Message emitted with this error.
        /// </summary>
        protected ErrorMessage errorMessage;

        public ParseErrorType Type { get { return type; } }

        public ErrorMessage ErrorMessage { get { return errorMessage; } }

        /// <summary>
        /// Create an error whose message is the name of its type, until a subclass sets its own.
        /// </summary>
        public ParseError(ParseErrorType type)
            : this(type, new ErrorMessage(type.ToString()))
        {
        }

        public ParseError(ParseErrorType type, ErrorMessage message)
        {
            this.type = type;
            errorMessage = message;
        }

        /// <summary>
        /// The string representation of this <c>ParseError</c>.
        /// </summary>
        public override string ToString()
        {
            return errorMessage.ToString();
        }
    }
}
