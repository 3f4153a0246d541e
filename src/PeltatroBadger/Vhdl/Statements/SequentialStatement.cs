using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// Base of the statements of a process body: resolved (types fixed), verified, then written.
    /// </summary>
    public abstract class SequentialStatement
    {
        public abstract void Resolve(Entity entity, Process process, StatementCollection statements);

        public abstract void Verify(ref List<VerifyMessage> messages);

        public abstract void Write(IndentedTextWriter writer);
    }
}
