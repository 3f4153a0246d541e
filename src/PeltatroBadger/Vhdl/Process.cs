/*
 * Holds one VHDL process while the model is built, resolved, verified and written. Callers add
 * declarations and sensitivity signals, and Resolve and Verify pass straight through to the
 * statement collection. During resolution the statements receive this process as context. Write
 * prints, in this order, the header, the declarations, begin, the body and the end line.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Statements;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// A labelled VHDL process: sensitivity list, declarations and statements.
    /// </summary>
    public class Process : IComponent
    {
        private string label;
        private StatementCollection statements = new StatementCollection();
        private List<IProcessDeclarativeItem> declarativeItems = new List<IProcessDeclarativeItem>();
        private List<Signal> sensitivityList = new List<Signal>();

        /// <summary>
        /// parent is the entity the process belongs to; the caller adds it there.
        /// </summary>
        public Process(string label, Entity parent)
        {
            this.label = label;
        }

        public StatementCollection Statements
        {
            get { return statements; }
        }

        /// <summary>
        /// Duplicates are skipped, so a constant that several statements use is declared only once.
        /// </summary>
        public void AddDeclarativeItem(IProcessDeclarativeItem item)
        {
            if (!declarativeItems.Contains(item))
                declarativeItems.Add(item);
        }

        /// <summary>
        /// True only for an item added through AddDeclarativeItem on this process.
        /// </summary>
        public bool ContainsConstant(ConstantDeclaration constant)
        {
            return declarativeItems.Contains(constant);
        }

        /// <summary>
        /// Each signal appears once, in the order it was first added.
        /// </summary>
        public void AddSignalToSensitivityList(Signal signal)
        {
            if (!sensitivityList.Contains(signal))
                sensitivityList.Add(signal);
        }

        /// <summary>
        /// The process's own collection is passed both as the receiver and as the context argument.
        /// </summary>
        public void Resolve(Entity entity)
        {
            statements.Resolve(entity, this, statements);
        }

        public void Verify(ref List<VerifyMessage> messages)
        {
            statements.Verify(ref messages);
        }

        /// <summary>
        /// Without sensitivity list the process header is "label : process".
        /// </summary>
        public void Write(IndentedTextWriter writer)
        {
            List<string> names = new List<string>();
            foreach (Signal signal in sensitivityList)
                names.Add(signal.Name);

            // Example: signals clk and rst give "p1 : process (clk, rst)", and an empty list gives
            // "p1 : process".
            if (names.Count > 0)
                writer.WriteLine("{0} : process ({1})", label, string.Join(", ", names.ToArray()));
            else
                writer.WriteLine("{0} : process", label);

            // Declarations sit one level deeper than the header and come before begin, as VHDL
            // requires.
            writer.Indent++;
            foreach (IProcessDeclarativeItem item in declarativeItems)
                item.Write(writer);
            writer.Indent--;

            writer.WriteLine("begin");
            writer.Indent++;
            statements.Write(writer);
            writer.Indent--;
            writer.WriteLine("end process {0};", label);
        }
    }
}
