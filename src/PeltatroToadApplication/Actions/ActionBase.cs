/*
 * Keeps one shared instance per command type in a static registry and links each instance to the
 * menu and toolbar items that trigger it. RegisterActions fills the registry at startup. Other
 * code then looks an action up by its Type and calls BindToolStripItem, after which the item's
 * Click runs Execute. Setting Enabled or Checked on the action pushes the new state to every bound
 * item, so the UI follows the action instead of being set item by item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace Peltatro.Toad.Application.Actions
{
    public abstract class ActionBase
    {
        /// <summary>
        /// Has the EventHandler signature so BindToolStripItem can attach it directly to a
        /// ToolStripItem's Click event.
        /// </summary>
        public abstract void Execute(object sender, EventArgs e);

        public event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// Keyed by each action's concrete runtime type, so one instance per action class is
        /// reachable; a lookup such as Actions[typeof(ShowErrorListAction)] throws
        /// KeyNotFoundException if RegisterActions has not run.
        /// </summary>
        static readonly Dictionary<Type, ActionBase> actions = new Dictionary<Type, ActionBase>();

        public static Dictionary<Type, ActionBase> Actions
        {
            get { return actions; }
        }

        bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Only a real change raises EnabledChanged and touches the bound items, so setting
                // the same value twice does nothing.
                if (enabled != value)
                {
                    enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }

                    foreach (ToolStripItem item in boundItems)
                        item.Enabled = enabled;
                }
            }
        }

        bool @checked = false;

        public bool Checked
        {
            get
            {
                return @checked;
            }
            set
            {
                if (@checked != value)
                {
                    @checked = value;

                    // Only ToolStripButton items get a checked state here; menu items and other
                    // bound kinds are left as they are.
                    foreach (ToolStripItem item in boundItems)
                        if (item is ToolStripButton)
                            (item as ToolStripButton).Checked = @checked;
                }
            }
        }

        public void SetTextOfToolStipItems(String text)
        {
            foreach (ToolStripItem item in boundItems)
                item.Text = text;
        }

        protected readonly List<ToolStripItem> boundItems = new List<ToolStripItem>();

        protected ActionBase()
        {
            
        }

        protected virtual void OnItemBound(ToolStripItem item)
        {
            
        }

        /// <summary>
        /// Must run before any item is bound; a second call trips the duplicate assertion in
        /// addAction in debug builds.
        /// </summary>
        public static void RegisterActions()
        {
            addAction(new NewGezelModelAction());
            addAction(new OpenGezelModelAction());
            addAction(new OpenProjectAction());
            addAction(new CloseProjectAction());

            addAction(new NewTextFileAction());
            addAction(new OpenTextFileAction());
            addAction(new OpenFileAction());

            addAction(new NewVhdlFileAction());
            addAction(new OpenVhdlFileAction());

            addAction(new NewProjectAction());

            addAction(new SaveProjectAction());

            addAction(new ShowVersionHistoryAction());

            addAction(new SaveAllAction());
            
            addAction(new SaveSelectedItemAction());
            addAction(new SaveSelectedItemAsAction());
            
            addAction(new ShowSettingsAction());
            addAction(new ShowAboutAction());
            
            addAction(new CloseFileAction());
            addAction(new OpenRecentFileAction());
            addAction(new SelectNextOpenItemAction());
            
            addAction(new ExitApplicationAction());
            
            addAction(new InsertDatapathControllerUsingDialogAction());
            addAction(new InsertDatapathFsmSkeletonAction());
            addAction(new InsertDatapathHardwiredSkeletonAction());
            addAction(new InsertDatapathSequencerSkeletonAction());
            addAction(new InsertOpbSlaveIpBlockAction());

            addAction(new ShowSynthesisOptionsAction());

            addAction(new RunMicroblazeCosimulationAction());
            addAction(new StopMicroblazeCosimulationAction());
            addAction(new SetupMicroblazeCosimulationAction());

            addAction(new GotoLineAction());

            addAction(new SimulateGezelModelAction());
            addAction(new RestartSimulationAction());
            addAction(new EndSimulationAction());
            addAction(new ParseAndVerifyGezelModelAction());

            addAction(new ShowOutputAction());
            addAction(new ShowErrorListAction());

            addAction(new ConvertToVhdlAction());
            addAction(new SynthesizeAsOpbSlaveAction());
        }

        private static void addAction(ActionBase instance)
        {
            Type type = instance.GetType();
            Debug.Assert(!actions.ContainsKey(type), string.Format("action for type {0} is already registered!", type.Name));
            // Without the debug assertion, a duplicate type replaces the earlier instance through
            // the indexer.
            actions[type] = instance;
        }

        public void BindToolStripItem(ToolStripItem item)
        {
            // The item takes the action's state at bind time; later changes reach it through the
            // Enabled setter.
            item.Enabled = enabled;
            item.Click += new EventHandler(Execute);
            boundItems.Add(item);
            OnItemBound(item);
        }

        public void UnbindMenuItem(ToolStripItem item)
        {
            // Unbinding returns the item enabled, whatever the action's state; removing a newly
            // built delegate works because delegates compare equal by target and method.
            item.Enabled = true;
            item.Click -= new EventHandler(Execute);
            boundItems.Remove(item);
        }
    }
}
