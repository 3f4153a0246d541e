using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// An enumeration type declared by its literals, e.g. "type state_type is (state_s0, state_s1);".
    /// Each instance gets its own TypeId, so two enumerations never compare equal.
    /// </summary>
    public class LitteralBasedEnumerationType : Type, IDeclarativeItem
    {
        private static int id = 20000;

        private string name;
        private List<string> members = new List<string>();

        public LitteralBasedEnumerationType(int width, string name)
            : base(new TypeId(id++, name), width)
        {
            this.name = name;
        }

        public void AddTypeMember(string member)
        {
            members.Add(member);
        }

        public bool ContainsMember(string member)
        {
            return members.Contains(member);
        }

        public void Write(IndentedTextWriter writer)
        {
            writer.WriteLine("type {0} is ({1});", name, string.Join(", ", members.ToArray()));
        }
    }
}
