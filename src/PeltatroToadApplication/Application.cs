using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peltatro.Toad.Application.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// The IDE's state: the main form, the open project, the open items and the selected one, and
    /// the services of the GEZEL tools. The one instance is created at start, before the main form.
    /// </summary>
    public class Application
    {
        private static Application instance;

        private readonly List<ItemBase> openItems = new List<ItemBase>();
        private readonly GezelModelAnalysis gezelModelAnalysis = new GezelModelAnalysis();
        private readonly GezelVhdlConversion gezelVhdlConversion = new GezelVhdlConversion();
        private readonly MicroblazeCosimulation microblazeCosimulation = new MicroblazeCosimulation();
        private MainForm mainForm;
        private Project project;
        private ItemBase selectedItem;

        /// <summary>
        /// Raised before the selection changes, with the item being left.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanging;

        /// <summary>
        /// Raised after the selection changed, with the new item (null when no tab is open).
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;

        public event EventHandler<ItemOpenedOrClosedEventArgs> ItemOpened;
        public event EventHandler<ItemOpenedOrClosedEventArgs> ItemClosed;

        public Application()
        {
            instance = this;
        }

        public static Application Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Setting it follows the tab control's selection from then on.
        /// </summary>
        public MainForm MainForm
        {
            get { return mainForm; }
            set
            {
                mainForm = value;
                mainForm.MainTabControl.SelectedIndexChanged += new EventHandler(MainTabControl_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// The open project joins every item opened while it is open.
        /// </summary>
        public Project Project
        {
            get { return project; }
            set
            {
                if (project != null)
                    ItemOpened -= project.ItemOpenedEventHandler;
                project = value;
                if (project != null)
                    ItemOpened += project.ItemOpenedEventHandler;
            }
        }

        public ItemBase SelectedItem
        {
            get { return selectedItem; }
        }

        /// <summary>
        /// A copy, so that items may be closed while the caller walks through it.
        /// </summary>
        public IEnumerable<ItemBase> OpenItems
        {
            get { return openItems.ToArray(); }
        }

        public GezelModelAnalysis GezelModelAnalysis
        {
            get { return gezelModelAnalysis; }
        }

        public GezelVhdlConversion GezelVhdlConversion
        {
            get { return gezelVhdlConversion; }
        }

        public MicroblazeCosimulation MicroblazeCosimulation
        {
            get { return microblazeCosimulation; }
        }

        /// <summary>
        /// An item without a tab (one of the project's) is opened, and comes back here from its
        /// tab page; an item already open gets its tab selected.
        /// </summary>
        public void AddOpenItem(ItemBase item)
        {
            if (item.TabPage == null)
                item.Open();
            else if (openItems.Contains(item))
                mainForm.MainTabControl.SelectedTab = item.TabPage;
            else
            {
                openItems.Add(item);
                if (ItemOpened != null)
                    ItemOpened(this, new ItemOpenedOrClosedEventArgs(item));
            }
        }

        /// <summary>
        /// The tab control raises nothing when the selected tab is removed and the next one takes
        /// its index, so a closing selected item hands the selection to a neighbour first.
        /// </summary>
        public void RemoveOpenItem(ItemBase item)
        {
            TabControl tabs = mainForm.MainTabControl;
            if (item == selectedItem && tabs.TabPages.Count > 1)
                tabs.SelectedIndex = tabs.SelectedIndex == 0 ? 1 : tabs.SelectedIndex - 1;
            if (openItems.Remove(item) && ItemClosed != null)
                ItemClosed(this, new ItemOpenedOrClosedEventArgs(item));
        }

        private void MainTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPage tabPage = mainForm.MainTabControl.SelectedTab;
            ItemBase item = tabPage == null ? null : tabPage.Tag as ItemBase;
            if (item == selectedItem)
                return;

            if (SelectedItemChanging != null)
                SelectedItemChanging(this, new SelectedItemChangedEventArgs(selectedItem));
            selectedItem = item;
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, new SelectedItemChangedEventArgs(item));
        }
    }
}
