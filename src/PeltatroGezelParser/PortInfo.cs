using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// One parsed port of a datapath or ip block. PortPosition counts from 0 over the whole port
    /// list; positional bindings refer to it.
    /// </summary>
    public class PortInfo
    {
        private readonly string name;
        private readonly SignalTypeInfo type;
        private readonly bool inPort;
        private readonly int portPosition;
        private readonly Position startPosition;
        private readonly Position endPosition;

        public PortInfo(string name, SignalTypeInfo type, bool inPort, int portPosition, Position startPosition, Position endPosition)
        {
            this.name = name;
            this.type = type;
            this.inPort = inPort;
            this.portPosition = portPosition;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }

        public string Name { get { return name; } }

        public SignalTypeInfo Type { get { return type; } }

        public bool InPort { get { return inPort; } }

        public int PortPosition { get { return portPosition; } }

        public Position StartPosition { get { return startPosition; } }

        public Position EndPosition { get { return endPosition; } }
    }
}
