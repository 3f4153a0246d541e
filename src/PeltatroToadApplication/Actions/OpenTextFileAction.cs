using System;
using Peltatro.Toad.Application.Items;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Opens a text file, which becomes the active text file in the TextEditor
    /// </summary>
    public class OpenTextFileAction : ActionBase
    {
        public OpenTextFileAction()
            : base()
        {
        }

        override public void Execute(object sender, EventArgs e)
        {
            TextFile textFile = new TextFile();
            // Only a file that Open reports as opened is added to the open items.
            if(textFile.Open())
            {
                Application.Instance.AddOpenItem(textFile);
            }
        }

    }
}
