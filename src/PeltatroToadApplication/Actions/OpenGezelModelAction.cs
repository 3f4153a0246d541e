/*
 * Creates a new GezelTextFile, lets it open itself, and adds it to the application's open items
 * only when Open returns true.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Actions
{
	public class OpenGezelModelAction : ActionBase
	{
		public OpenGezelModelAction() : base()
		{
		}

        public override void Execute(object sender, EventArgs e)
		{
			GezelTextFile gezelFile = new GezelTextFile();
			if (gezelFile.Open())
			{
				Peltatro.Toad.Application.Application.Instance.AddOpenItem(gezelFile);
			}
		}
	}
}
