using System;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application
{
    static class Program
    {
        /// <summary>
        /// The order is forced by the constructors: the controls of the main form and the actions
        /// use Application.Instance, and the actions need the main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            Application application = new Application();
            MainForm mainForm = new MainForm();
            application.MainForm = mainForm;
            ActionBase.RegisterActions();
            mainForm.BindActions();
            System.Windows.Forms.Application.Run(mainForm);
        }
    }
}
