/*
 * Holds one VHDL design unit in memory and writes it out as text. It gathers ports, signals,
 * declarative items, port maps, processes and architecture statements through Add methods. Every
 * Add method except AddPortMap ignores items already present, and ports are kept in both the port
 * and the signal list. Resolve and Verify pass the entity down to its processes and statements.
 * GetDeclaration derives a component declaration from the current ports, and Write emits the
 * entity header and then an architecture named REGISTER_TRANSFER_LEVEL.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger.Vhdl
{
    ///////////////////////////////////////////////////
    /// 
    /// The VHDL entity to generate.

    public class Entity
    {
        /// The name of the Entity
        private string name;
        public string Name { get { return name; } }

        ///   User logic sections:
        ///   
        /// User-defined declarations.
        private List<IDeclarativeItem> declarativeItems = new List<IDeclarativeItem>();
        public List<IDeclarativeItem> DeclarativeItems { get { return declarativeItems; } }

        /// Port maps.
        private List<PortMap> portMaps = new List<PortMap>();
        
        /// User-defined processes
        private List<Process> processes = new List<Process>();
        public List<Process> Processes { get { return processes; } set { processes = value; } }

        /// User-defined statement collection for the architecture body.
        private StatementCollection statements = new StatementCollection();
        public StatementCollection Statements { get { return statements; } }


        /// List of signals that are used by the Entity
        private readonly List<Signal> signals = new List<Signal>();
        public List<Signal> Signals { get { return signals; } }

        /// List of ports that are used by the Entity
        private readonly List<Port> ports = new List<Port>();
        public List<Port> Ports { get { return ports; } }

        private Dictionary<string, ComponentDeclaration> children = new Dictionary<string, ComponentDeclaration>();
        public Dictionary<string, ComponentDeclaration> Children { get { return children; } }

        private string generic = null;
        public string Generic { get { return generic; } set { generic = value; } } 
        
        /// Constructor
        public Entity(string name) { this.name = name; }

        /// <summary>
        /// A linear search by exact name that returns the first match, or null if none is found.
        /// Ports are in the signal list too, so they are found as well.
        /// </summary>
        public Signal FindSignal(string signalName) { foreach (Signal signal in signals) if (signal.Name == signalName) return signal; return null; }

        /// <summary>
        /// List.Contains uses the item's Equals, so re-adding an equal item keeps the single entry
        /// at its first position. Write emits the items in this insertion order.
        /// </summary>
        public void AddDeclarativeItem(IDeclarativeItem declarativeItem)
        {
            if (!declarativeItems.Contains(declarativeItem))
                declarativeItems.Add(declarativeItem);
        }

        public void AddProcess(Process process)
        {
            if (!processes.Contains(process))
                processes.Add(process);
        }

        /// "AddSignal" function, ports are also added to the port list.
        public void AddSignal(Signal signal)
        {
            // A port goes into both lists. The port list's order is the order of AddSignal and
            // AddPort calls, which is the order the port clause is written in.
            if (signal is Port)
            {
                if (!ports.Contains((Port)signal)) ports.Add((Port)signal);
            }

            if (!signals.Contains(signal)) signals.Add(signal);
        }

        public virtual void AddPort(Port port) { AddSignal(port); }

        /// <summary>
        /// Unlike the other Add methods there is no duplicate check, so adding one port map twice
        /// writes it twice.
        /// </summary>
        public void AddPortMap(PortMap portMap) 
        {
            portMaps.Add(portMap);
           
        }

        /// Virtual "Resolve" function
        public virtual void Resolve() 
        {
            // Processes are resolved first and the architecture statements after them, with no
            // enclosing statement passed in.
            foreach (Process process in processes)
            {
                process.Resolve(this);
            }

            statements.Resolve(this, null, null);
        }

        /// "Verify" function
        public void Verify(ref List<VerifyMessage> messages)
        {
            foreach (Process process in processes)
            {
                process.Verify(ref messages);
            }
        }

        /// "GetParentEntities" function
        public Entity[] GetParentEntities() 
        {
            // Always returns a one-element array holding this entity itself.
            Entity[] entities = new Entity[1];
            entities[0] = this;
            return entities;
        }

        /// "GetDeclaration" function, builds the component declaration of the Entity.
        public ComponentDeclaration GetDeclaration()
        {
            // A new declaration is built on every call from the ports present at that moment, so
            // ports added later are missing from it. Each port keeps its DeclarationPosition. Any
            // direction other than In or Out throws NotSupportedException.
            ComponentDeclaration componentDeclaration = new ComponentDeclaration(Name, this);
            foreach (Port port in Ports)
            {
                if (port.PortDirection == PortDirection.In)
                    componentDeclaration.AddIn(port.Name, port.Type, port.DeclarationPosition);
                else if (port.PortDirection == PortDirection.Out)
                    componentDeclaration.AddOut(port.Name, port.Type, port.DeclarationPosition);
                else
                    throw new NotSupportedException("Inout port not supported");
            }

            return componentDeclaration;
        }


        public void Write(IndentedTextWriter writer)
        {
            

            writer.WriteLine(String.Format("Entity {0} is ", name));
            writer.Indent++;
            if (generic != null)
            {
                writer.WriteLine(generic);
            }
            if (ports.Count > 0)
            {
                //Write ports:
                writer.WriteLine("port (");
                writer.Indent++;
                for (int i = 0; i < ports.Count; i++)
                {
                    // VHDL separates port entries with semicolons, so only the last entry has
                    // none. For example, three ports are written as "a;", "b;", "c".
                    if (i == ports.Count - 1)
                        writer.WriteLine(ports[i].GetDeclaration());
                    else
                        writer.WriteLine(ports[i].GetDeclaration() + ";");
                }
                writer.Indent--;
                writer.WriteLine(");");
            }
            else
            {
                writer.WriteLine("-- no ports declared for this Entity");
                writer.Indent--;
            }
           
            writer.Indent--;
            writer.WriteLine(String.Format("end {0};", name));
            writer.WriteLine();

            writer.WriteLine(String.Format("architecture REGISTER_TRANSFER_LEVEL of {0} is", name));
            
            //declarative items
            writer.WriteLine();
            writer.Indent++;
            foreach (IDeclarativeItem item in declarativeItems)
                item.Write(writer);
            writer.WriteLine();

            //start the body
            writer.WriteLine("begin");
            writer.Indent++;
            // The port-map block and its banner are written only when at least one port map
            // exists, and each map is followed by a blank line.
            if (portMaps.Count > 0)
            {
                writer.WriteLine("-- ----------------------------------------");
                writer.WriteLine("--  Port maps");
                writer.WriteLine("-- ----------------------------------------");
                foreach (PortMap portMap in portMaps)
                {
                    portMap.Write(writer);
                    writer.WriteLine();
                }
                writer.WriteLine();
            }

            //write the processes.
            foreach (Process process in processes)
            {
                process.Write(writer);
                writer.WriteLine();
            }
            statements.Write(writer);
            writer.Indent--;
            writer.Indent--;
            writer.WriteLine("end architecture REGISTER_TRANSFER_LEVEL;");
        }
    }//class
}//namespace
