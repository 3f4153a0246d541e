using System;
using System.Collections.Generic;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Thrown when a signal is needed again while it is being evaluated; Signals holds the loop.
    /// </summary>
    class CombinatorialLoopException : ApplicationException
    {
        public List<AbstractSignal> Signals { get; private set; }

        public CombinatorialLoopException(string message, List<AbstractSignal> signals) : base(message)
        {
            Signals = signals;
        }
    }
}
