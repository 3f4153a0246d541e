using System.CodeDom.Compiler;
using System.Collections.Generic;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// "component name port (...); end component;" for an entity or an IP block, with its ports in
    /// the order they were added.
    /// </summary>
    public class ComponentDeclaration : IDeclarativeItem
    {
        private string name;
        private List<Port> ports = new List<Port>();

        /// <summary>
        /// entity is the entity declared, null for an IP block; only its name and ports are kept.
        /// </summary>
        public ComponentDeclaration(string name, Entity entity)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public int Count
        {
            get { return ports.Count; }
        }

        public void AddIn(string name, Type type, int position)
        {
            ports.Add(new Port(type, null, name, PortDirection.In, position));
        }

        public void AddOut(string name, Type type, int position)
        {
            ports.Add(new Port(type, null, name, PortDirection.Out, position));
        }

        /// <summary>
        /// The name of the port at GEZEL declaration position i; null when none has it.
        /// </summary>
        public string PortNameAtPosition(int i)
        {
            foreach (Port port in ports)
                if (port.DeclarationPosition == i)
                    return port.Name;
            return null;
        }

        /// <summary>
        /// True when other declares the same component: same name and the same ports in order.
        /// </summary>
        public bool CompareTo(ComponentDeclaration other)
        {
            if (other == null || other.name != name || other.ports.Count != ports.Count)
                return false;
            for (int i = 0; i < ports.Count; i++)
                if (other.ports[i].GetDeclaration() != ports[i].GetDeclaration())
                    return false;
            return true;
        }

        public void Write(IndentedTextWriter writer)
        {
            writer.WriteLine("component {0}", name);
            writer.Indent++;
            writer.WriteLine("port (");
            writer.Indent++;
            for (int i = 0; i < ports.Count; i++)
                writer.WriteLine(ports[i].GetDeclaration() + (i < ports.Count - 1 ? ";" : ""));
            writer.Indent--;
            writer.WriteLine(");");
            writer.Indent--;
            writer.WriteLine("end component;");
        }
    }
}
