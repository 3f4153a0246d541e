/*
 * Describes a graph item that reports the type name "Graph" and the extension "graph" but cannot
 * be saved; it overrides none of ItemBase's open or save hooks.
 */
using Peltatro.Toad.TextEditor.Document;
using Peltatro.Toad.TextEditor;

namespace Peltatro.Toad.Application.Items
{
    public class Graph : ItemBase 
    {

        public Graph()
        {
        }

        public override bool CanSave
        {
            get
            {
                return false;
            }
        }

        public override string FileTypeName
        {
            get
            {
                return "Graph";
            }
        }

        public override string Extension
        {
            get
            {
                return "graph";
            }
        }
    }
}
