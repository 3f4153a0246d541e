/*
 * Inserts a fixed template into the editor of the selected GezelTextFile: one datapath with an
 * empty sfg named run, plus a hardwired controller that runs it. The constructor starts the action
 * disabled and subscribes to the application's selection changes, so the action is enabled only
 * while a GezelTextFile is selected.
 */
using System;
using System.Windows.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
	public class InsertDatapathHardwiredSkeletonAction : ActionBase
	{
		private const string skeleton = 
			"dp mydp {\n" +
			"  sfg run {\n" +
			"  }\n" +
			"}\n" +
			"\n" +
			"hardwired ctrl(mydp) { run; }\n";

		public InsertDatapathHardwiredSkeletonAction() : base()
		{
			this.Enabled = false;
			Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
		}

		public override void Execute(object sender, EventArgs e)
		{
			if (Application.Instance.SelectedItem is GezelTextFile)
			{
				GezelTextFile gezelTextFile = Application.Instance.SelectedItem as GezelTextFile;
				gezelTextFile.TextEditor.TextAreaControl.TextArea.InsertString(skeleton);
			}
		}

		private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem is GezelTextFile)
			{
				this.Enabled = true;
			}
			else
				this.Enabled = false;
		}
	}
}
