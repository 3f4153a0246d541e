using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Badger
{
    /// <summary>
    /// Holds information about parse, verification and conversion errors
    /// arising from a conversion.
    /// </summary>
    public class ConversionResult
    {
        /// <summary>
        /// Gets the list of parse errors that occured during conversion
        /// </summary>
        public List<ParseError> ParseErrors { get { return parseErrors; } }

        /// <summary>
        /// Gets the list of verification errors that occured during conversion
        /// </summary>
        public List<VerificationError> VerificationErrors { get { return verificationErrors; } }

        /// <summary>
        /// Gets the list of conversion errors that occured during conversion
        /// </summary>
        public List<ConversionError> ConversionErrors { get { return conversionErrors; } }

        /// <summary>
        /// Gets the total number of errors in all three error lists
        /// </summary>
        public int NumberOfErrors
        {
            // Warnings are left out of this total, so a conversion that only produced warnings
            // reports zero errors.
            get
            {
                return
                    parseErrors.Count +
                    verificationErrors.Count +
                    conversionErrors.Count;
            }
        }

        /// <summary>
        /// Gets the number of warnings that occured during conversion
        /// </summary>
        public int NumberOfWarnings { get { return warnings.Count; } }

        /// <summary>
        /// Gets or sets the list of warnings that occured during conversion
        /// </summary>
        public List<ConversionWarning> Warnings { get { return warnings; } set { warnings = value; } }

        /// <summary>
        /// Gets the data file names that were written during the conversion
        /// </summary>
        public List<string> FilesWritten { get { return filesWritten; } }

        /// <summary>
        /// All lists are created with the object and the error lists have no setters, so the counts
        /// are never read from a null list.
        /// </summary>
        private List<ParseError> parseErrors = new List<ParseError>();
        private List<VerificationError> verificationErrors = new List<VerificationError>();
        private List<ConversionError> conversionErrors = new List<ConversionError>();
        /// <summary>
        /// Warnings has a public setter, so assigning null makes NumberOfWarnings throw.
        /// </summary>
        private List<ConversionWarning> warnings = new List<ConversionWarning>();
        private List<string> filesWritten = new List<string>();
    }
}
