using System.IO;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// A $trace element: writes the signal's value, in decimal, as one line per cycle.
    /// </summary>
    class TracerBlock
    {
        private readonly AbstractSignal signal;
        private readonly StreamWriter writer;

        public TracerBlock(string filename, AbstractSignal signal)
        {
            this.signal = signal;
            writer = new StreamWriter(filename);
        }

        public void Trace(long g)
        {
            writer.WriteLine(signal.Evaluate(null, g).ToString(10));
        }

        public void Close()
        {
            writer.Close();
        }
    }
}
