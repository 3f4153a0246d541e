using System;
using System.IO;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Reported by SimulationResult as an ipblock error when a block cannot open its file.
    /// </summary>
    public class IpBlockFileNotFoundException : Exception
    {
        public IpBlockFileNotFoundException(FileNotFoundException inner, AbstractIpBlock block)
            : base(string.Format("Cannot open file '{0}' for ipblock '{1}'", inner.FileName, block.Name), inner)
        {
        }
    }
}
