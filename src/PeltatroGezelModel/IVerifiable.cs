/*
 * Contract for model elements that append verification errors and warnings to caller-owned lists.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    interface IVerifiable
    {
        void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments);
    }
}
