/*
 * Exits by closing the main form, whose closing code asks every open item to close first.
 */
using System;

namespace Peltatro.Toad.Application.Actions
{
    public class ExitApplicationAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            Application.Instance.MainForm.Close();
        }
    }
}
