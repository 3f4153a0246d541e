/*
 * Inserts a fixed Gezel template into the text area of the selected Gezel file's editor. The
 * template is a datapath with one empty signal flow graph and a controller that stays in its
 * single state s0 running that graph. The action is enabled only while the selected item is a
 * GezelTextFile.
 */
using System;
using Peltatro.Toad.Application.Controls;
using Peltatro.Toad.Application.Items;
using Peltatro.Toad.TextEditor;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts a datapath and controller skeleton into the selected Gezel file
    /// </summary>
    class InsertDatapathFsmSkeletonAction : ActionBase
    {
        private const string skeleton =
            "dp mydp {\n  sfg run {\n  }\n}\n\nfsm ctrl(mydp) {\n" +
            "\tinitial s0;\n" +
            " @s0 run -> s0;\n}\n";

        public InsertDatapathFsmSkeletonAction()
            : base()
        {
            // Starts disabled and stays so until a SelectedItemChanged event reports a Gezel file.
            Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);        
        }

        override public void Execute(object sender, EventArgs e)
        {
            // Does nothing when the selected item is not a GezelTextFile, so no other editor
            // receives the template.
            if (Application.Instance.SelectedItem is GezelTextFile)
            {
                GezelTextFile gezelFile = Application.Instance.SelectedItem as GezelTextFile;
                gezelFile.TextEditor.TextAreaControl.TextArea.InsertString(skeleton);
            }           
        }

        private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
                Enabled = true;
            else
                Enabled = false;
        }
    }
}
