/*
 * Supplies a stimulus value read from a text file, one line per new generation, with each line
 * trimmed and parsed as an int into a 128-bit Integer.
 */
using System.Collections.Generic;
using System.IO;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    class FileSignal : AbstractSignal
    {
        private StreamReader reader;
        private Integer value;
        private readonly string filename;

        public FileSignal(Symid id, string filename, string name)
            : base(id, name)
        {
            reader = new StreamReader(filename);
            this.filename = filename;
            value = new Integer(128, true);
        }

        /// <summary>
        /// A second call for the same generation returns the cached value without reading. Running
        /// out of lines throws, and a line that is not an int makes int.Parse throw.
        /// </summary>
        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            if (this.generation != g)
            {
                var line = reader.ReadLine();
                if (line == null)
                    throw new ExpressionEvaluationException(
                        string.Format("Stimulus file '{0}' has no value left for this cycle", filename));
                value.Assign(int.Parse(line.Trim()));
                this.generation = g;
            }
            return value;
        }

        internal void Close()
        {
            reader.Close();
        }

        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return false;
        }
    }
}
