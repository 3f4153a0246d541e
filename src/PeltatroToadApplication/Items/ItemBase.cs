/*
 * Base for every document the application opens, giving each one a file name, a display name, a
 * change flag and a page in the main tab control. Open and Save either prompt for a file when
 * Filename is null or reuse the stored one, then call the derived hooks. OpenTabPageInternal
 * builds the tab's contents, OpenInternal loads the file into them and SaveInternal writes them
 * back. Close asks about unsaved changes, then removes the item from the open items, runs
 * CloseInternal and discards the tab page, in that order. The four events report changes, and
 * OnItemChanged also refreshes the tab caption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace Peltatro.Toad.Application.Items
{
    /// <summary>
    /// The XmlInclude list lets XmlSerializer write and read TextFile, VhdlTextFile and
    /// GezelTextFile objects through ItemBase references; HasUnsavedChanges and TabPage are
    /// excluded.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(TextFile))]
    [System.Xml.Serialization.XmlInclude(typeof(VhdlTextFile))]
    [System.Xml.Serialization.XmlInclude(typeof(GezelTextFile))]
    public abstract class ItemBase
    {
        public abstract string Extension
        { get; }

        public abstract string FileTypeName
        { get; }

        public event EventHandler<EventArgs> ItemDisplayNameChanged;
        public event EventHandler<EventArgs> ItemFilenameChanged;
        public event EventHandler<EventArgs> ItemChanged;
        public event EventHandler<EventArgs> ItemContentsChanged;

        string filename;
        /// <summary>
        /// Set by OnItemContentsChanged and cleared after each successful open or save; Close uses
        /// it to decide whether to ask the user.
        /// </summary>
        protected bool hasUnsavedChanges = false;
        protected TabPage tabPage = null;
        string displayName = "Unnamed Item";
        bool canSave = true;

        [DisplayName("Display Name")]
        [ReadOnly(true)]
        [Description("The Name shown for this Item")]
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    if (ItemDisplayNameChanged != null)
                        ItemDisplayNameChanged(this, EventArgs.Empty);
                }
            }
        }

        [ReadOnly(true)]
        [Description("The full Filename of this Item")]
        [DisplayName("Filename")]
        public string Filename
        {
            get { return filename; }
            set
            {
                if (filename != value)
                {
                    filename = value;
                    if (ItemFilenameChanged != null)
                        ItemFilenameChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Save and SaveAs assert that this is true; Graph overrides it to return false.
        /// </summary>
        public virtual bool CanSave
        {
            get { return canSave; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasUnsavedChanges
        {
            get { return hasUnsavedChanges; }
            set { hasUnsavedChanges = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public TabPage TabPage
        {
            get { return tabPage; }
        }

        /// <summary>
        /// An item joins the open project once it is opened (Application.ItemOpened), so a
        /// cancelled open leaves nothing in the project.
        /// </summary>
        public ItemBase()
        {
        }

        public bool Close()
        {
            if (hasUnsavedChanges)
            {
                DialogResult answer = MessageBox.Show(string.Format("Save changes to {0}?", displayName), "Save changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    // When the user cancels Save's dialog nothing is written and the item stays
                    // open.
                    Save();
                    // Save clears the flag only after writing, so a flag that is still set is how
                    // this method learns nothing was written.
                    if (hasUnsavedChanges)
                        return false;

                    // CloseInternal runs before CloseTabPage because derived items such as
                    // TextFile reach their editor through tabPage, which CloseTabPage sets to
                    // null.
                    Application.Instance.RemoveOpenItem(this);
                    CloseInternal();
                    CloseTabPage();
                    return true;
                }
                else if (answer == DialogResult.No)
                {
                    Application.Instance.RemoveOpenItem(this);
                    CloseInternal();
                    CloseTabPage();
                    return true;
                }
                else
                {
                    System.Diagnostics.Debug.Assert(DialogResult.Cancel == answer);
                    return false;
                }
            }
            else
            {
                Application.Instance.RemoveOpenItem(this);
                CloseInternal();
                CloseTabPage();
                return true;
            }
        }

        /// <summary>
        /// Closes the TabPage owned by this item.
        /// </summary>
        public void CloseTabPage()
        {
            // Asserts in debug builds that the page exists and is still in the control; clearing
            // Tag unhooks the page from the item, since OpenTabPage finds an item's page through
            // Tag.
            TabControl tabControl = Application.Instance.MainForm.MainTabControl;
            System.Diagnostics.Debug.Assert(tabPage != null);
            System.Diagnostics.Debug.Assert(tabControl.TabPages.Contains(tabPage));
            tabControl.TabPages.Remove(tabPage);
            tabPage.Tag = null;
            tabPage = null;
        }

        protected virtual void CloseInternal()
        {
        }

        /// <summary>
        /// With no Filename yet the user chooses a file, and false means the dialog was cancelled;
        /// an item that already has a Filename reopens it without prompting, and false means the
        /// file is gone.
        /// </summary>
        public bool Open()
        {
            if (Filename == null)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.AddExtension = true;
                dialog.DefaultExt = Extension;
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;
                // For FileTypeName "Vhdl" and Extension "vhd" the filter reads "Vhdl Files
                // (*.vhd)|*.vhd".
                dialog.Filter = string.Format("{0} Files (*.{1})|*.{1}", FileTypeName, Extension);
                
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Filename = dialog.FileName;
                    // DisplayName becomes the bare file name, so a chosen path ending in
                    // models\alu.vhd shows as alu.vhd.
                    DisplayName = new System.IO.FileInfo(filename).Name;

                    // The tab page, and with it the editor, must exist before OpenInternal loads
                    // the file into it.
                    OpenTabPage();
                    OpenInternal();
                    // Cleared after loading so that change events raised while the contents are
                    // filled in do not leave the item marked as modified.
                    hasUnsavedChanges = false;
                    OnItemChanged();
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // A file named earlier, such as a recent file or a project's item, may be gone.
                if (!File.Exists(Filename))
                {
                    MessageBox.Show(string.Format("Unable to find file {0}", Filename), "Error");
                    return false;
                }
                OpenTabPage();
                OpenInternal();
                hasUnsavedChanges = false;
                OnItemChanged();
                return true;
            }
        }

        public void Save()
        {
            System.Diagnostics.Debug.Assert(CanSave);

            if (Filename == null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.AddExtension = true;
                dialog.DefaultExt = Extension;
                dialog.OverwritePrompt = true;
                dialog.ValidateNames = true;
                // The current display name, such as unnamed.txt, is offered as the default file
                // name.
                dialog.FileName = displayName;

                // If the dialog is cancelled nothing changes and hasUnsavedChanges stays set,
                // which Close relies on.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Filename = dialog.FileName;
                    DisplayName = new System.IO.FileInfo(filename).Name;

                    SaveInternal();
                    hasUnsavedChanges = false;
                    OnItemChanged();
                }
            }
            else
            {
                SaveInternal();
                hasUnsavedChanges = false;
                OnItemChanged();
            }
        }

        /// <summary>
        /// Always prompts, even when Filename is set, and moves the item to the newly chosen file;
        /// cancelling keeps the old file and state.
        /// </summary>
        public void SaveAs()
        {
            System.Diagnostics.Debug.Assert(CanSave);

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = Extension;
            dialog.OverwritePrompt = true;
            dialog.ValidateNames = true;
            dialog.FileName = displayName;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Filename = dialog.FileName;
                DisplayName = new System.IO.FileInfo(filename).Name;

                SaveInternal();
                hasUnsavedChanges = false;
                OnItemChanged();
            }
        }

        public void OpenTabPage()
        {
            TabControl tabControl = Application.Instance.MainForm.LayoutControl.MainTabControl;

            // check to see if tab page already exists
            foreach (TabPage page in tabControl.TabPages)
                if (page.Tag == this)
                {
                    // When the item's page is already open it is only brought to the front; no new
                    // page or editor is built and AddOpenItem is not called again.
                    tabControl.SelectedTab = page;
                    return;
                }

            // if not
            tabPage = new TabPage(displayName);
            tabPage.Tag = this;
            OpenTabPageInternal();
            // The item is registered as open only here, once its tab contents exist, so a
            // cancelled Open never adds it.
            Application.Instance.AddOpenItem(this);
            tabControl.TabPages.Add(tabPage);
            tabControl.SelectedTab = tabPage;
        }

        /// <summary>
        /// Derived items that can be opened or saved must override these three hooks, because the
        /// base versions throw NotSupportedException.
        /// </summary>
        protected virtual void SaveInternal()
        {
            throw new NotSupportedException();
        }

        protected virtual void OpenInternal()
        {
            throw new NotSupportedException();
        }

        protected virtual void OpenTabPageInternal()
        {
            throw new NotSupportedException();
        }

        protected virtual void OnItemChanged()
        {
            if (ItemChanged != null)
                ItemChanged(this, EventArgs.Empty);

            // The tab caption follows DisplayName, so saving under a new name retitles the tab.
            if (tabPage != null)
            {
                tabPage.Text = displayName;
            }
        }

        protected void OnItemContentsChanged()
        {
            // Any edit marks the item unsaved before listeners are told, so they can read the new
            // state.
            hasUnsavedChanges = true;
            if (ItemContentsChanged != null)
            {
                ItemContentsChanged(this, EventArgs.Empty);
            }
        }
    }
}
