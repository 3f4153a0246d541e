/*
 * Keeps a list of recently closed files in the application settings and shows it as the drop-down
 * of every menu item bound to this action. When an item closes, its path and a type tag ("Vhdl",
 * "Gezel" or "text") go on the end of the list, and the oldest entries are dropped first to keep
 * at most five. When an item opens, its entry is removed. After either change, every bound menu is
 * rebuilt and the list is saved. Clicking an entry rebuilds the matching file item from the stored
 * tag and opens it.
 */
using System;
using System.Collections.Generic;
using Peltatro.Toad.Application.Items;
using System.Windows.Forms;
using System.IO;
using Peltatro.Toad.Application.Configuration;

namespace Peltatro.Toad.Application.Actions {
    /// <summary>
    /// Instances are stored in the settings as an array, so the class keeps a parameterless
    /// constructor and public read/write properties.
    /// </summary>
    [Serializable()]
    public class RecentFile {
        private string filename;
        private string fileType;

        public string Filename {
            get {
                return filename;
            }
            set {
                filename = value;
            }
        }
        public string FileType {
            get {
                return fileType;
            }
            set {
                fileType = value;
            }
        }

        public RecentFile() {

        }

        public RecentFile(string filename,string fileType) {
            Filename = filename;
            FileType = fileType;
        }

        /// <summary>
        /// The tag picks the item class: only "Vhdl" and "Gezel" get their own item types, and any
        /// other tag, including "text" or null, opens a plain TextFile. The display name is the
        /// file name without its directory, so "designs/alu.fdl" shows as "alu.fdl".
        /// </summary>
        public void Open() {
            FileInfo fi = new FileInfo(Filename);
            switch (FileType) {
                case "Vhdl":
                    VhdlTextFile vtf = new VhdlTextFile();
                    vtf.Filename = Filename;
                    vtf.DisplayName = fi.Name;
                    vtf.Open();
                    break;
                case "Gezel":
                    GezelTextFile gtf = new GezelTextFile();
                    gtf.Filename = Filename;
                    gtf.DisplayName = fi.Name;
                    gtf.Open();
                    break;
                default:
                    TextFile tf = new TextFile();
                    tf.Filename = Filename;
                    tf.DisplayName = fi.Name;
                    tf.Open();
                    break;

            }
        }
    }

    /// <summary>
    /// A menu entry whose text is the full stored path.
    /// </summary>
    class RecentFileToolStripMenuItem : ToolStripMenuItem {
        RecentFile recentFile;
        public RecentFileToolStripMenuItem(RecentFile recentFile) {
            this.recentFile = recentFile;
            this.Text = recentFile.Filename;
        }

        /// <summary>
        /// base.OnClick is not called, so a click opens the file without raising the item's Click
        /// event.
        /// </summary>
        protected override void OnClick(EventArgs e) {
            recentFile.Open();
        }
    }

    class OpenRecentFileAction : ActionBase {
        List<RecentFile> recentFiles;
        /// <summary>
        /// Enforced only when a closed file is added; entries loaded from the settings are not
        /// trimmed at load time.
        /// </summary>
        int maxRecentFiles=5;

        public OpenRecentFileAction() {
            recentFiles=new List<RecentFile>();
            loadFromSettings();
            Application.Instance.ItemOpened += new EventHandler<ItemOpenedOrClosedEventArgs>(Instance_ItemOpened);
            Application.Instance.ItemClosed += new EventHandler<ItemOpenedOrClosedEventArgs>(Instance_ItemClosed);
        }

        /// <summary>
        /// Only the first entry with the same path is removed, and the paths are compared as exact,
        /// case-sensitive strings. The break stops the loop, because removing from a list while a
        /// foreach runs over it would make the next step of the loop throw.
        /// </summary>
        void Instance_ItemOpened (object sender, ItemOpenedOrClosedEventArgs e) {
            foreach (RecentFile rf in recentFiles) {
                if ( rf.Filename == e.Item.Filename ) {
                    recentFiles.Remove(rf);
                    break;
                }
            }
            update();
            saveToSettings();
        }

        void Instance_ItemClosed(object sender, ItemOpenedOrClosedEventArgs e) {
            // A file never saved has no name to reopen.
            if (e.Item.Filename == null)
                return;
            // These tags must match the case labels in RecentFile.Open, or the file would reopen
            // as plain text.
            string fileType = e.Item is VhdlTextFile ? "Vhdl" : e.Item is GezelTextFile ? "Gezel" : "text" ;
            // check if there are too many
            while (recentFiles.Count >= maxRecentFiles) {
                recentFiles.RemoveAt(0);
            }
            recentFiles.Add(new RecentFile(e.Item.Filename,fileType));
            update();
            saveToSettings();
        }

        private void saveToSettings() {
            // Stores a snapshot array of the list. Save then writes the settings out, so the list
            // survives a restart.
            Settings.Default["RecentFiles"] = recentFiles.ToArray();
            Settings.Default.Save();
        }

        private void loadFromSettings() {
            // This is null when the setting has never been saved.
            RecentFile[] loadedFiles = Settings.Default.RecentFiles;
            if (loadedFiles!=null)
                foreach (RecentFile f in loadedFiles)
                    recentFiles.Add(f);
        }

        /// <summary>
        /// Replaces the whole drop-down on each call, so entries never pile up. Binding the action
        /// to anything other than a menu item throws.
        /// </summary>
        private void updateItem( ToolStripItem item) {
            if (item is ToolStripMenuItem) {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                menuItem.DropDownItems.Clear();
                foreach (RecentFile recentFile in recentFiles) {
                    RecentFileToolStripMenuItem recentFileItem = new RecentFileToolStripMenuItem(recentFile);
                    menuItem.DropDownItems.Add(recentFileItem);
                }
            } else {
                throw new NotSupportedException("Recent files action can only be bound to ToolStipMenuItems");
            }

        }

        /// <summary>
        /// A newly bound menu shows the current list at once, without waiting for the next open or
        /// close.
        /// </summary>
        protected override void OnItemBound(ToolStripItem item) {
            updateItem(item);
        }

        private void update() {
            foreach (ToolStripItem item in boundItems)
                updateItem(item);
        }

        /// <summary>
        /// Nothing to do here, because each drop-down entry opens its own file.
        /// </summary>
        public override void Execute(object sender, EventArgs e) {
        }
    }
}
