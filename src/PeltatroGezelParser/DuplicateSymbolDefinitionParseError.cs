/*
 * Describes a parse error raised when a datapath declares a signal, register or port whose name is
 * already taken within it. The static Check tests a name against the datapath's four symbol
 * tables. The typed constructors cover each pairing of entity kinds and all pass through one base
 * constructor, which stores the two entities and the datapath and then formats the message.
 */
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    public class DuplicateSymbolDefinitionParseError : ParseError
    {
        /// <summary>
        /// The entity whose name was already defined; it supplies the name shown in the message.
        /// </summary>
        private CommonEntity first;
        /// <summary>
        /// The clashing entity; callers can read it, but it does not appear in the formatted
        /// message.
        /// </summary>
        private CommonEntity second;
        private Datapath datapath;

        public CommonEntity First
        {
            get { return first; }
        }

        public CommonEntity Second
        {
            get { return second; }
        }

        public Datapath Datapath
        {
            get { return datapath; }
        }

        /// <summary>
        /// Returns true when the name is free, meaning it is absent from the signal, register,
        /// input-port and output-port tables, so false means a definition would be a duplicate; for
        /// example, a name present only in OutPorts gives false.
        /// </summary>
        public static bool Check(Datapath dp, string symbol)
        {
            return !(dp.Signals.ContainsKey(symbol) || dp.Registers.ContainsKey(symbol) || dp.InPorts.ContainsKey(symbol) || dp.OutPorts.ContainsKey(symbol));
        }

        private void format()
        {
            // Entities are added as entities rather than as flattened text, so the message reads:
            // A signal, register or port named '<first>' is already defined in datapath
            // '<datapath>'.
            this.errorMessage = new ErrorMessage("A signal, register or port named '");
            errorMessage.AddEntity(first);
            errorMessage.AddString("' is already defined in datapath '");
            errorMessage.AddEntity(datapath);
            errorMessage.AddString("'");
        }

        public DuplicateSymbolDefinitionParseError(ParseErrorType type, CommonEntity s1, CommonEntity s2, Datapath dp)
            : base(type)
        {
            first = s1;
            second = s2;
            datapath = dp;

            // Formatting runs last because it reads the fields set above.
            this.format();
        }

        /// <summary>
        /// Each typed overload accepts one pairing of kinds and forwards it with the
        /// duplicate-symbol error type; the asserts check that the two names match, in debug builds
        /// only.
        /// </summary>
        public DuplicateSymbolDefinitionParseError(Signal s1, Signal s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Signal s1, Register s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Register s1, Signal s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Signal s1, Port s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Port s1, Signal s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Register s1, Port s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
        }

        public DuplicateSymbolDefinitionParseError(Port s1, Register s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Register s1, Register s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }

        public DuplicateSymbolDefinitionParseError(Port s1, Port s2, Datapath dp)
            : this(ParseErrorType.DuplicateSymbolDefintion, s1, s2, dp)
        {
            System.Diagnostics.Debug.Assert(s1.LocalName == s2.LocalName);
        }
    }
}
