using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// The last parse and verification of a GEZEL file, shown by the error list and the model
    /// explorer. Only the members they read are here; the analysis itself is not written yet.
    /// </summary>
    public class GezelModelAnalysis
    {
        public event EventHandler<EventArgs> ParsingCompleted;
        public event EventHandler<EventArgs> ParsingSucceeded;

        public Model GezelModel { get; private set; }
        public GezelTextFile GezelTextFile { get; private set; }
        public IEnumerable<ParseError> ParseErrors { get; private set; } = new ParseError[0];
        public IEnumerable<VerificationError> VerificationErrors { get; private set; } = new VerificationError[0];
        public IEnumerable<VerificationWarning> Warnings { get; private set; } = new VerificationWarning[0];
    }
}
