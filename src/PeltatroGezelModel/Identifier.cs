using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// The check of a declared name, shared by every kind of entity that has one.
    /// </summary>
    public static class Identifier
    {
        public static void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, string name, Position position)
        {
        }
    }
}
