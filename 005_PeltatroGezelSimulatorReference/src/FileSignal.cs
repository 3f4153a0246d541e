using System.Collections.Generic;
using System.IO;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Reads one integer per line from the file, at most once per generation; repeated evaluations
    /// in the same generation return the cached value.
    /// </summary>
    class FileSignal : AbstractSignal
    {
        private StreamReader reader;
        private Integer value;

        public FileSignal(Symid id, string filename, string name)
            : base(id, name)
        {
            reader = new StreamReader(filename);
            // A 128-bit signed value holds any int parsed from the file.
            value = new Integer(128, true);
        }

        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            if (this.generation != g)
            {
                // At end of file ReadLine returns null and the Trim call throws.
                var line = reader.ReadLine();
                value.Assign(int.Parse(line.Trim()));
                this.generation = g;
            }
            return value;
        }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return false;
        }
    }
}
