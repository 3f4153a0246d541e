using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// Represents a variable declaration within a process.
    /// </summary>
    public class VariableDeclaration : IProcessDeclarativeItem
    {
        /// <summary>
        /// The type and initial value are stored as ready-made VHDL text and are written exactly as
        /// given.
        /// </summary>
        private string name;
        private string type;
        private string initialValue;

        #region Constructors

        /// <summary>
        /// Creates a new variable declaration
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public VariableDeclaration(string name, string type)
        {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Creates a new variable declaration with inital value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="initialValue"></param>
        public VariableDeclaration(string name, string type, string initialValue)
        {
            this.name = name;
            this.type = type;
            this.initialValue = initialValue;
        }


        #endregion

        #region IProcessDeclarativeItem Members

        public void Write(IndentedTextWriter writer)
        {
            string decl = null;

            // A null initial value leaves out the := part, while an empty string still writes :=
            // with nothing after it.
            if (initialValue == null)
            {
                decl = string.Format("variable {0} : {1};", name, type);
            }
            else
            {
                decl = string.Format("variable {0} : {1} := {2};", name, type, initialValue);
            }

            writer.WriteLine(decl);
        }

        #endregion
    }
}
