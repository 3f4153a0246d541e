/*
 * Application exception carrying a message about a problem with a signal's definer.
 */
using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    class SignalDefinerException: ApplicationException
    {
        public SignalDefinerException(string message) : base(message)
        {
        }
    }
}
