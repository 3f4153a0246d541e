using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Configuration;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// The last parse and verification of a GEZEL file, shown by the error list and the model
    /// explorer.
    /// </summary>
    public class GezelModelAnalysis
    {
        /// <summary>
        /// Raised after every analysis, before ParsingSucceeded.
        /// </summary>
        public event EventHandler<EventArgs> ParsingCompleted;

        /// <summary>
        /// Raised when the model was built without errors.
        /// </summary>
        public event EventHandler<EventArgs> ParsingSucceeded;

        /// <summary>
        /// The model of the last analysis, null when it had errors.
        /// </summary>
        public Model GezelModel { get; private set; }
        public GezelTextFile GezelTextFile { get; private set; }
        public IEnumerable<ParseError> ParseErrors { get; private set; } = new ParseError[0];
        public IEnumerable<VerificationError> VerificationErrors { get; private set; } = new VerificationError[0];
        public IEnumerable<VerificationWarning> Warnings { get; private set; } = new VerificationWarning[0];

        /// <summary>
        /// Parses and verifies the file's text and tells the error list and the model explorer.
        /// An exception of the parser is shown only when the settings ask for it. Returns whether
        /// the model was built without errors.
        /// </summary>
        public bool Analyze(GezelTextFile file)
        {
            List<ParseError> parseErrors = new List<ParseError>();
            List<VerificationError> verificationErrors = new List<VerificationError>();
            List<VerificationWarning> warnings = new List<VerificationWarning>();
            Model model = null;
            try
            {
                model = file.ParseAndVerifyModel(ref parseErrors, ref verificationErrors, ref warnings);
            }
            catch (Exception ex)
            {
                if (!Settings.Default.doNotShowParserExceptions)
                    MessageBox.Show(ex.ToString(), "Parser exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            bool succeeded = model != null && parseErrors.Count == 0 && verificationErrors.Count == 0;

            GezelModel = succeeded ? model : null;
            GezelTextFile = file;
            ParseErrors = parseErrors;
            VerificationErrors = verificationErrors;
            Warnings = warnings;
            if (ParsingCompleted != null)
                ParsingCompleted(this, EventArgs.Empty);
            if (succeeded && ParsingSucceeded != null)
                ParsingSucceeded(this, EventArgs.Empty);
            return succeeded;
        }
    }
}
