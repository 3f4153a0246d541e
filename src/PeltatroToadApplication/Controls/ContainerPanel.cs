/*
 * Hosts the output area: one error list plus any number of named console output pages, each with a
 * toolbar button, and one page visible at a time. Pages are addressed by string name, with
 * "ErrorList" reserved for the message list. Console pages live in a dictionary that links each
 * name to its control and button. Clicking a page button or calling SetCurrentPage switches the
 * visible page and raises CurrentPageChanged. The error list button is driven by
 * ShowErrorListAction once BindActions runs, which needs ActionBase.RegisterActions to have been
 * called first.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using Peltatro.Toad.Application.Configuration;
using Peltatro.Toad.Application.Actions;
using System.IO;
using System.Reflection;



namespace Peltatro.Toad.Application.Controls
{
    [ToolboxItem(true)]
    public partial class ContainerPanel : UserControl
    {
        public event EventHandler<EventArgs> CurrentPageChanged;

        /// <summary>
        /// Bundles the hidden, fill-docked control of one console page with its toolbar button,
        /// which carries the page name and an icon read from the embedded output.png resource.
        /// </summary>
        class ConsoleOutputControlData
        {
            public string Name;
            public ConsoleOutputControl Control;
            public ToolStripButton Button;

            public ConsoleOutputControlData(string name)
            {
                Name = name;

                Control = new ConsoleOutputControl();
                Control.Dock = DockStyle.Fill;
                Control.Location = new System.Drawing.Point(0, 0);
                Control.Name = "name";
                Control.Size = new System.Drawing.Size(537, 178);
                Control.TabIndex = 1;
                Control.Visible = false;

                Assembly assembly = Assembly.GetExecutingAssembly();

                Stream stream = assembly.GetManifestResourceStream("Peltatro.Toad.Application.Resources.output.png");
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);

                Button = new ToolStripButton(name,image);
            }
        }

        /// <summary>
        /// Checks the error list first, then returns the first visible console page; throws if
        /// nothing is visible.
        /// </summary>
        public string GetCurrentPage()
        {
            if (messageListControl.Visible)
                return "ErrorList";

            foreach (ConsoleOutputControlData data in consoleOutputControls.Values)
            {
                if (data.Control.Visible)
                    return data.Name;
            }

            throw new Exception();
        }

        public void SetCurrentPage(string name)
        {
            foreach (ConsoleOutputControlData data in consoleOutputControls.Values)
            {
                data.Control.Visible = false;
                data.Button.Checked = false;
            }
            messageListControl.Visible = false;
            errorListButton.Checked = false;

            // A name that is neither "ErrorList" nor a created page makes the dictionary lookup
            // throw KeyNotFoundException after every page has been hidden, and CurrentPageChanged
            // is not raised.
            if (name == "ErrorList")
            {
                messageListControl.Visible = true;
                errorListButton.Checked = true;
            }
            else
            {
                consoleOutputControls[name].Control.Visible = true;
                consoleOutputControls[name].Button.Checked = true;
            }
            if (CurrentPageChanged != null)
                CurrentPageChanged(this, EventArgs.Empty);
        }

        Dictionary<string, ConsoleOutputControlData> consoleOutputControls = new Dictionary<string, ConsoleOutputControlData>();

        public void CreateConsoleOutputControl(string name)
        {
            // Names must be unique; the constructor already takes "Gezel Simulation Output", so
            // creating that name again throws DuplicateNameException.
            if (consoleOutputControls.ContainsKey(name))
                throw new DuplicateNameException();

            ConsoleOutputControlData data = new ConsoleOutputControlData(name);
            contentsPanel.Controls.Add(data.Control);

            consoleOutputControls.Add(name, data);
            toolStrip.Items.Add(data.Button);
            data.Button.Click += Button_Click;
        }

        void Button_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.Assert(sender is ToolStripButton);

            // Maps the clicked button back to its page; the error list button is not in the
            // dictionary and is handled by its bound action instead.
            foreach (ConsoleOutputControlData data in consoleOutputControls.Values)
                if (data.Button == sender as ToolStripButton)
                    SetCurrentPage(data.Name);
        }

        public bool ConsoleOutputControlExists(string name)
        {
            return consoleOutputControls.ContainsKey(name);
        }

        public ConsoleOutputControl GetConsoleOutputControl(string name)
        {
            return consoleOutputControls[name].Control;
        }

        /// <summary>
        /// Drops the page's control and button from the panel and the toolbar, so the name can be
        /// created again afterwards.
        /// </summary>
        public void RemoveConsoleOutputControl(string name)
        {
            if (!consoleOutputControls.ContainsKey(name))
                throw new KeyNotFoundException();

            ConsoleOutputControl control=consoleOutputControls[name].Control ;
            ToolStripButton button=consoleOutputControls[name].Button;

            contentsPanel.Controls.Remove(control);
            consoleOutputControls.Remove(name);

            toolStrip.Items.Remove(button);
        }

        public ContainerPanel()
        {
            InitializeComponent();
            CreateConsoleOutputControl("Gezel Simulation Output");
        }

        public void BindActions()
        {
            ActionBase.Actions[typeof(ShowErrorListAction)].BindToolStripItem(errorListButton);
        }

        protected override void OnLoad(EventArgs e)
        {
        }

        private void outputButton_Click(object sender, EventArgs e)
        {
        }
    }
}
