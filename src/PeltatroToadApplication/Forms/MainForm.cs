/*
 * Builds the whole window in the constructor but binds nothing yet. The item and button helpers
 * record each menu entry and tool button together with an action type in bindings. BindActions
 * later looks up each type in ActionBase.Actions and binds the entry to it. This order lets the
 * form exist before the actions, some of which reach Application.Instance.MainForm in their own
 * constructors. Closing the form first asks every open item to close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Configuration;
using Peltatro.Toad.Application.Controls;
using Peltatro.Toad.Application.Controls.MicroblazeToolStrip;
using Peltatro.Toad.Application.Controls.SimulationToolStrip;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Toad's window: menus and tool strips, each item bound to the action of its type, over the
    /// LayoutControl.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// These are created with the form and exposed through the properties below; actions reach
        /// the container panel, for example, through LayoutControl.
        /// </summary>
        private readonly LayoutControl layoutControl = new LayoutControl();
        private readonly SimulationToolStrip simulationToolStrip = new SimulationToolStrip();
        private readonly MicroblazeToolStrip microblazeToolStrip = new MicroblazeToolStrip();
        /// <summary>
        /// The pairs are filled during construction; one action type can appear more than once, as
        /// Save does in the menu and the tool strip, and every pair is bound.
        /// </summary>
        private readonly List<KeyValuePair<ToolStripItem, Type>> bindings = new List<KeyValuePair<ToolStripItem, Type>>();

        public MainForm()
        {
            Text = "Toad";
            Size = new Size(1024, 768);

            MenuStrip menuStrip = new MenuStrip();
            // Ampersands mark the access keys; the nested menu calls build each submenu from
            // finished items, so every item is recorded in bindings before its parent menu exists.
            menuStrip.Items.Add(menu("&File",
                menu("&New",
                    item("&GEZEL Model", typeof(NewGezelModelAction)),
                    item("&Text File", typeof(NewTextFileAction)),
                    item("&VHDL File", typeof(NewVhdlFileAction)),
                    item("&Project...", typeof(NewProjectAction))),
                menu("&Open",
                    item("&File...", typeof(OpenFileAction)),
                    item("&GEZEL Model...", typeof(OpenGezelModelAction)),
                    item("&Text File...", typeof(OpenTextFileAction)),
                    item("&VHDL File...", typeof(OpenVhdlFileAction)),
                    item("&Project...", typeof(OpenProjectAction))),
                item("&Close", typeof(CloseFileAction)),
                item("Close Pro&ject", typeof(CloseProjectAction)),
                new ToolStripSeparator(),
                item("&Save", typeof(SaveSelectedItemAction)),
                item("Save &As...", typeof(SaveSelectedItemAsAction)),
                item("Save P&roject", typeof(SaveProjectAction)),
                item("Save A&ll", typeof(SaveAllAction)),
                new ToolStripSeparator(),
                item("Recent &Files", typeof(OpenRecentFileAction)),
                new ToolStripSeparator(),
                item("E&xit", typeof(ExitApplicationAction))));
            // Edit holds Goto Line and the skeleton inserts; only the Controller entry opens a
            // dialog, which asks for the names and the kind first.
            menuStrip.Items.Add(menu("&Edit",
                item("&Goto Line...", typeof(GotoLineAction)),
                menu("&Insert",
                    item("Datapath and &FSM", typeof(InsertDatapathFsmSkeletonAction)),
                    item("Datapath and &Hardwired Controller", typeof(InsertDatapathHardwiredSkeletonAction)),
                    item("Datapath and &Sequencer", typeof(InsertDatapathSequencerSkeletonAction)),
                    item("Datapath and &Controller...", typeof(InsertDatapathControllerUsingDialogAction)),
                    item("&OPB Slave IP Block", typeof(InsertOpbSlaveIpBlockAction)))));
            // View shows the output or error list page, or moves to the next open file.
            menuStrip.Items.Add(menu("&View",
                item("&Output", typeof(ShowOutputAction)),
                item("&Error List", typeof(ShowErrorListAction)),
                item("&Next Open File", typeof(SelectNextOpenItemAction))));
            // Parse and Verify, then Simulate, Restart and End, drive the reference simulator on
            // the selected model.
            menuStrip.Items.Add(menu("&Simulation",
                item("&Parse and Verify", typeof(ParseAndVerifyGezelModelAction)),
                item("&Simulate", typeof(SimulateGezelModelAction)),
                item("&Restart", typeof(RestartSimulationAction)),
                item("&End", typeof(EndSimulationAction))));
            menuStrip.Items.Add(menu("S&ynthesis",
                item("&Convert to VHDL", typeof(ConvertToVhdlAction)),
                item("Synthesize as &OPB Slave...", typeof(SynthesizeAsOpbSlaveAction)),
                item("&Options...", typeof(ShowSynthesisOptionsAction))));
            // Setup chooses the program, and Run stays disabled until one is chosen, through the
            // run action's own UpdateEnabled.
            menuStrip.Items.Add(menu("&MicroBlaze",
                item("&Setup Co-simulation...", typeof(SetupMicroblazeCosimulationAction)),
                item("&Run Co-simulation", typeof(RunMicroblazeCosimulationAction)),
                item("S&top Co-simulation", typeof(StopMicroblazeCosimulationAction))));
            menuStrip.Items.Add(menu("&Tools",
                item("&Settings...", typeof(ShowSettingsAction))));
            menuStrip.Items.Add(menu("&Help",
                item("&Version History", typeof(ShowVersionHistoryAction)),
                item("&About Toad", typeof(ShowAboutAction))));

            ToolStrip toolStrip = new ToolStrip();
            // The main tool strip repeats frequent menu commands; each button is recorded with the
            // same action type as its menu entry, so both are bound to the one action found under
            // that type.
            toolStrip.Items.AddRange(new ToolStripItem[] {
                button("New GEZEL Model", Resources.newfile, typeof(NewGezelModelAction)),
                button("Open File", Resources.open, typeof(OpenFileAction)),
                button("Save", Resources.save, typeof(SaveSelectedItemAction)),
                button("Save All", Resources.saveall, typeof(SaveAllAction)),
                button("Close", Resources.cross, typeof(CloseFileAction)),
                new ToolStripSeparator(),
                button("Parse and Verify", Resources.Refresh, typeof(ParseAndVerifyGezelModelAction)),
                button("Convert to VHDL", Resources.convertIcon, typeof(ConvertToVhdlAction)) });

            // A flow panel lines up the three tool strips in a row and wraps them when the window
            // is narrow; Dock None lets each strip keep its own size inside it.
            FlowLayoutPanel toolStripPanel = new FlowLayoutPanel();
            toolStripPanel.AutoSize = true;
            toolStripPanel.Dock = DockStyle.Top;
            foreach (ToolStrip strip in new ToolStrip[] { toolStrip, simulationToolStrip, microblazeToolStrip })
            {
                strip.Dock = DockStyle.None;
                toolStripPanel.Controls.Add(strip);
            }

            // Controls added later dock first, so the menu strip takes the top edge, the tool
            // strip panel goes under it, and the Fill layout control takes the rest.
            Controls.Add(layoutControl);
            Controls.Add(toolStripPanel);
            Controls.Add(menuStrip);
            // MainMenuStrip makes this the form's main menu for keyboard access.
            MainMenuStrip = menuStrip;
        }

        public LayoutControl LayoutControl
        {
            get { return layoutControl; }
        }

        public TabControl MainTabControl
        {
            get { return layoutControl.MainTabControl; }
        }

        public SimulationToolStrip SimulationToolStrip
        {
            get { return simulationToolStrip; }
        }

        /// <summary>
        /// Binds every menu and tool strip item to its action; the actions must be registered.
        /// </summary>
        public void BindActions()
        {
            // Each recorded pair is looked up by its action type; the container panel, project
            // explorer and both extra tool strips then bind their own items the same way.
            foreach (KeyValuePair<ToolStripItem, Type> binding in bindings)
                ActionBase.Actions[binding.Value].BindToolStripItem(binding.Key);
            layoutControl.ContainerPanel.BindActions();
            layoutControl.ProjectExplorer.BindActions();
            simulationToolStrip.BindActions();
            microblazeToolStrip.BindActions();
        }

        /// <summary>
        /// Every open file is closed, each asking to save its changes; a cancelled question keeps
        /// the window open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Items are asked in order, and the loop stops at the first whose Close returns false;
            // the items asked before it have already had Close return true.
            foreach (ItemBase item in Application.Instance.OpenItems)
                if (!item.Close())
                {
                    e.Cancel = true;
                    break;
                }
            // The base call comes after the loop, so FormClosing handlers see the final Cancel
            // value.
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Builds a submenu from items that are already made; it records nothing in bindings,
        /// because a submenu runs no action itself.
        /// </summary>
        private static ToolStripMenuItem menu(string text, params ToolStripItem[] items)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            menuItem.DropDownItems.AddRange(items);
            return menuItem;
        }

        /// <summary>
        /// Creates a menu entry and records its action type; the entry does nothing until
        /// BindActions binds it.
        /// </summary>
        private ToolStripMenuItem item(string text, Type actionType)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            bindings.Add(new KeyValuePair<ToolStripItem, Type>(menuItem, actionType));
            return menuItem;
        }

        /// <summary>
        /// Like item, but for a tool strip button that shows both an image and text.
        /// </summary>
        private ToolStripButton button(string text, Image image, Type actionType)
        {
            ToolStripButton toolStripButton = new ToolStripButton(text, image);
            bindings.Add(new KeyValuePair<ToolStripItem, Type>(toolStripButton, actionType));
            return toolStripButton;
        }
    }
}
