using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// The top level of a design: the datapaths and IP blocks it instantiates, the connections
    /// between their ports and the stimuli that feed them. Each connection becomes one net of the
    /// same name.
    /// </summary>
    public class system : AbstractEntity<Model>, IVerifiable
    {
        /// <summary>
        /// A set of ports joined together.
        /// </summary>
        public class DatapathConnectionInfo : AbstractEntity<system>
        {
            private readonly List<DatapathConnectorInfo> connectors;

            /// <summary>
            /// For a connection with no name in the source; a name that no other connection of the
            /// system has is made up.
            /// </summary>
            public DatapathConnectionInfo(system parent)
                : this(parent, parent.generateConnectionName())
            {
            }

            public DatapathConnectionInfo(system parent, string name)
                : base(parent, name)
            {
                connectors = new List<DatapathConnectorInfo>();
            }

            public List<DatapathConnectorInfo> Connectors
            {
                get { return connectors; }
            }
        }

        /// <summary>
        /// One port of a connection, named either by the block and its position in the block's
        /// port list ("dp(a, b)") or by the block and port name ("dp.a").
        /// </summary>
        public class DatapathConnectorInfo
        {
            private readonly string blockName;
            private readonly string portName;
            private readonly int portPosition;

            public DatapathConnectorInfo(string datapathName, int portPosition)
            {
                blockName = datapathName;
                portName = null;
                this.portPosition = portPosition;
            }

            public DatapathConnectorInfo(string blockName, string portName)
            {
                this.blockName = blockName;
                this.portName = portName;
                portPosition = -1;
            }

            public string BlockName
            {
                get { return blockName; }
            }

            /// <summary>
            /// Null for a positional connector.
            /// </summary>
            public string PortName
            {
                get { return portName; }
            }

            /// <summary>
            /// -1 for a connector given by port name.
            /// </summary>
            public int PortPosition
            {
                get { return portPosition; }
            }
        }

        /// <summary>
        /// A system-level signal: one driver, either an out port or a stimulus, and the in ports it
        /// feeds.
        /// </summary>
        public class Net : AbstractEntity<system>
        {
            private OutPort outPort = null;
            private readonly List<InPort> inPorts;
            private Stimulus stimulus = null;

            public Net(system parent, string name)
                : base(parent, name)
            {
                inPorts = new List<InPort>();
            }

            /// <summary>
            /// The driving out port, or null if none drives the net.
            /// </summary>
            public OutPort OutPort
            {
                get { return outPort; }
                internal set { outPort = value; }
            }

            public List<InPort> InPorts
            {
                get { return inPorts; }
            }

            /// <summary>
            /// The stimulus that drives the net, or null.
            /// </summary>
            public Stimulus Stimulus
            {
                get { return stimulus; }
                internal set { stimulus = value; }
            }
        }

        private readonly Dictionary<string, DatapathConnectionInfo> portConnections;
        private readonly Dictionary<string, Stimulus> stimuli;
        private readonly List<string> unconnectedDatapaths;
        private readonly Dictionary<string, Net> nets;
        private int generatedNames = 0;

        public system(Model parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            portConnections = new Dictionary<string, DatapathConnectionInfo>();
            stimuli = new Dictionary<string, Stimulus>();
            unconnectedDatapaths = new List<string>();
            nets = new Dictionary<string, Net>();
        }

        public Dictionary<string, DatapathConnectionInfo> PortConnections
        {
            get { return portConnections; }
        }

        public Dictionary<string, Stimulus> Stimuli
        {
            get { return stimuli; }
        }

        /// <summary>
        /// Blocks listed with no bindings ("dp;").
        /// </summary>
        public List<string> UnconnectedDatapaths
        {
            get { return unconnectedDatapaths; }
        }

        public Dictionary<string, Net> Nets
        {
            get { return nets; }
        }

        private string generateConnectionName()
        {
            string name;
            do
            {
                name = "net" + generatedNames++;
            } while (portConnections.ContainsKey(name));
            return name;
        }

        /// <summary>
        /// The names of the datapaths and IP blocks this system instantiates, each once, in the
        /// order they first appear.
        /// </summary>
        public string[] GetDatapathReferenceNamed()
        {
            List<string> names = new List<string>();
            foreach (DatapathConnectionInfo connection in portConnections.Values)
                foreach (DatapathConnectorInfo connector in connection.Connectors)
                    if (!names.Contains(connector.BlockName))
                        names.Add(connector.BlockName);
            foreach (string name in unconnectedDatapaths)
                if (!names.Contains(name))
                    names.Add(name);
            return names.ToArray();
        }

        /// <summary>
        /// The connection bound to each port of the named block, indexed by the port's declaration
        /// position; a port that nothing is bound to gives null.
        /// </summary>
        public string[] GetPositionalBindingList(string datapathName)
        {
            List<string> bindings = new List<string>();
            foreach (DatapathConnectionInfo connection in portConnections.Values)
            {
                foreach (DatapathConnectorInfo connector in connection.Connectors)
                {
                    if (connector.BlockName != datapathName)
                        continue;
                    int position = connector.PortName == null ? connector.PortPosition : getPortPosition(datapathName, connector.PortName);
                    if (position < 0)
                        continue;
                    while (bindings.Count <= position)
                        bindings.Add(null);
                    bindings[position] = connection.LocalName;
                }
            }
            return bindings.ToArray();
        }

        /// <summary>
        /// The declaration position of a named port of a datapath or IP block, or -1 if there is
        /// no such block or port.
        /// </summary>
        private int getPortPosition(string blockName, string portName)
        {
            Port port = getPort(getBlock(blockName), new DatapathConnectorInfo(blockName, portName));
            return port == null ? -1 : port.DeclarationPosition;
        }

        /// <summary>
        /// The datapath or IP block of that name, or null.
        /// </summary>
        private Block getBlock(string name)
        {
            if (Model.Datapaths.ContainsKey(name))
                return Model.Datapaths[name];
            if (Model.IPBlocks.ContainsKey(name))
                return Model.IPBlocks[name];
            return null;
        }

        /// <summary>
        /// The port a connector names, by name or by position, or null.
        /// </summary>
        private static Port getPort(Block block, DatapathConnectorInfo connector)
        {
            if (block == null)
                return null;
            if (connector.PortName == null)
                return block.GetPortAtPosition(connector.PortPosition);
            if (block.InPorts.ContainsKey(connector.PortName))
                return block.InPorts[connector.PortName];
            if (block.OutPorts.ContainsKey(connector.PortName))
                return block.OutPorts[connector.PortName];
            return null;
        }

        /// <summary>
        /// Marks every block the system names, with the datapaths and IP blocks they use, as in the
        /// system, which is what the simulator runs; so it must follow the datapaths' own checks,
        /// which find their children. Each connection then becomes the net of the same name: its
        /// out port, or else a stimulus that names it, drives its in ports.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            Identifier.Verify(ref errors, ref warnings, localName, startPosition);
            nets.Clear();
            foreach (string name in GetDatapathReferenceNamed())
            {
                Block block = getBlock(name);
                if (block is Datapath)
                    ((Datapath)block).InSystem = true;
                else if (block is IPBlock)
                    ((IPBlock)block).InSystem = true;
                else
                    errors.Add(new VerificationError(VerificationErrorType.SystemUnknownDatapathOrIpBlock,
                        ErrorMessage.About("System ", this, " uses '" + name + "', which is neither a datapath nor an IP block")));
            }
            foreach (DatapathConnectionInfo connection in portConnections.Values)
            {
                Net net = new Net(this, connection.LocalName);
                nets.Add(net.LocalName, net);
                foreach (DatapathConnectorInfo connector in connection.Connectors)
                {
                    // An unknown block has been reported above.
                    Block block = getBlock(connector.BlockName);
                    if (block == null)
                        continue;
                    Port port = getPort(block, connector);
                    if (port == null)
                        errors.Add(new VerificationError(VerificationErrorType.SystemInvalidPort, ErrorMessage.About("System ", this,
                            ": net '" + net.LocalName + "' joins port " + (connector.PortName ?? "number " + connector.PortPosition) + " of '" + connector.BlockName + "', which has no such port")));
                    else if (port is InPort)
                        net.InPorts.Add((InPort)port);
                    else if (net.OutPort != null)
                        errors.Add(multipleDrivers(net, port.Name));
                    else
                        net.OutPort = (OutPort)port;
                }
            }
            foreach (Stimulus stimulus in stimuli.Values)
            {
                if (!nets.ContainsKey(stimulus.Identifier))
                    continue;
                Net net = nets[stimulus.Identifier];
                if (net.OutPort != null || net.Stimulus != null)
                    errors.Add(multipleDrivers(net, "the stimulus at " + stimulus.StartPosition));
                else
                    net.Stimulus = stimulus;
            }
        }

        private VerificationError multipleDrivers(Net net, string secondDriver)
        {
            string firstDriver = net.OutPort != null ? net.OutPort.Name : "the stimulus at " + net.Stimulus.StartPosition;
            return new VerificationError(VerificationErrorType.SystemPortHasMultipleDrivers, ErrorMessage.About("System ", this,
                ": net '" + net.LocalName + "' is driven by both " + firstDriver + " and " + secondDriver));
        }
    }
}
