using System.Collections.Generic;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A datapath or IP block: something with in and out ports that a use statement or a system
    /// binds by position.
    /// </summary>
    public abstract class Block : AbstractEntity<CommonEntity>
    {
        protected internal Dictionary<string, InPort> inPorts;
        protected internal Dictionary<string, OutPort> outPorts;

        protected Block(IEntity<CommonEntity> parent, string name)
            : base((CommonEntity)parent, name)
        {
            inPorts = new Dictionary<string, InPort>();
            outPorts = new Dictionary<string, OutPort>();
        }

        protected Block(IEntity<CommonEntity> parent, string name, Position startPosition, Position endPosition)
            : base((CommonEntity)parent, name, startPosition, endPosition)
        {
            inPorts = new Dictionary<string, InPort>();
            outPorts = new Dictionary<string, OutPort>();
        }

        public Dictionary<string, InPort> InPorts
        {
            get { return inPorts; }
        }

        public Dictionary<string, OutPort> OutPorts
        {
            get { return outPorts; }
        }

        /// <summary>
        /// In and out ports are numbered together in declaration order. Returns null when no port
        /// has that position.
        /// </summary>
        public Port GetPortAtPosition(int declarationPosition)
        {
            foreach (InPort port in inPorts.Values)
                if (port.DeclarationPosition == declarationPosition)
                    return port;
            foreach (OutPort port in outPorts.Values)
                if (port.DeclarationPosition == declarationPosition)
                    return port;
            return null;
        }
    }
}
