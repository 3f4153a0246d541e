/*
 * A project item holds a list of other items and saves itself as XML with one XmlSerializer shared
 * by all projects. Static methods create, open and close the single project held in
 * Application.Instance.Project, and they raise static events. Creating or opening first closes the
 * current project, and if a ProjectClosing handler cancels, nothing changes. Items are added
 * through HandleItemOpenedEvent, whose delegate is exposed by ItemOpenedEventHandler so that code
 * outside the class can subscribe it to open events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Peltatro.Toad.Application.Items {
    [Serializable()]
    public class Project : ItemBase {
        /// <summary>
        /// These events are static, so a subscriber hears about every project, not about one
        /// instance.
        /// </summary>
        private static EventHandler<EventArgs> projectCreated;
        private static EventHandler<EventArgs> projectOpened;
        private static EventHandler<CancelEventArgs> projectClosing;
        private static EventHandler<EventArgs> projectClosed;


        /// <summary>
        /// Built once per instance, so the same delegate can later be used both to subscribe and to
        /// unsubscribe.
        /// </summary>
        private EventHandler<ItemOpenedOrClosedEventArgs> itemOpenedEventHandler;
        /// <summary>
        /// Created lazily on the first save or open, and then reused.
        /// </summary>
        private static XmlSerializer serializer;
        private List<ItemBase> items;

        public static event EventHandler<EventArgs> ProjectCreated {
            // Synchronized on a static accessor locks on the Project type, so adding and removing
            // handlers from different threads cannot lose a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                projectCreated += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                projectCreated -= value;
            }
        }
        public static event EventHandler<EventArgs> ProjectOpened {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                projectOpened += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                projectOpened -= value;
            }
        }
        public static event EventHandler<CancelEventArgs> ProjectClosing {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                projectClosing += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                projectClosing -= value;
            }
        }
        public static event EventHandler<EventArgs> ProjectClosed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                projectClosed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                projectClosed -= value;
            }
        }

        public EventHandler<ItemOpenedOrClosedEventArgs> ItemOpenedEventHandler {
            get {
                return itemOpenedEventHandler;
            }
        }
        public List<ItemBase> Items {
            get {
                return items;
            }
            set {
                items = value;
            }
        }
        public override string FileTypeName {
            get {
                return "Project";
            }
        }
        public override string Extension {
            get {
                return "xprj";
            }
        }

        /// <summary>
        /// XmlSerializer also calls this constructor. The default name and the empty list are set
        /// first, and values read from the file replace them afterwards.
        /// </summary>
        public Project()
            : base() {
            items = new List<ItemBase>();
            DisplayName = "unnamed.xprj";
            itemOpenedEventHandler = new EventHandler<ItemOpenedOrClosedEventArgs>(HandleItemOpenedEvent);
        }

        public void HandleItemOpenedEvent(object sender, ItemOpenedOrClosedEventArgs args) {
            AddItem(args.Item);
        }

        /// <summary>
        /// An item already in the list is ignored. OnItemChanged runs only when the list really
        /// changes.
        /// </summary>
        public virtual void AddItem(ItemBase item) {
            if (!items.Contains(item)) {
                items.Add(item);
                OnItemChanged();
            }
        }

        public virtual void RemoveItem(ItemBase item) {
            if (items.Contains(item)) {
                items.Remove(item);
                OnItemChanged();
            }
        }

        /// <summary>
        /// Returns false, and creates nothing, if closing the current project is cancelled. Unlike
        /// OpenProject, the new project is installed before ProjectCreated fires. With a null
        /// filename, SaveAs is used in place of Save. True is returned however the save turns out.
        /// </summary>
        public static bool CreateProject(string filename, string displayname) {
            Project p = Application.Instance.Project;
            if (p != null) {
                if (!CloseProject()) return false;
            }
            p = new Project();
            p.Filename = filename;
            p.DisplayName = displayname;
            Application.Instance.Project = p;
            if (projectCreated != null) {
                projectCreated(p, EventArgs.Empty);
            }
            if (filename != null) p.Save();
            else p.SaveAs();
            return true;

        }

        public static bool CreateProject() {
            return CreateProject(null, null);
        }

        /// <summary>
        /// If the dialog is cancelled, this returns false and the current project stays open.
        /// </summary>
        public static bool OpenProject() {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open Project";
            openFileDialog.AddExtension = true;
            openFileDialog.DefaultExt = ".xprj";
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = string.Format("{0} Files (*.{1})|*.{1}", "Project", "xprj");
            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                return OpenProject(openFileDialog.FileName);
            }
            return false;
        }

        /// <summary>
        /// The current project is closed before the file is read, so a failed read, which is
        /// reported, leaves no project open. ProjectOpened fires before the new project is
        /// installed as Application.Instance.Project.
        /// </summary>
        public static bool OpenProject(string filename) {
            Project p = Application.Instance.Project;
            if (p != null) {
                if (!CloseProject()) return false;
            }
            Project newProject=null;
            using (StreamReader sr = new StreamReader(filename)) {
                // The StreamReader has already opened the file, so a missing or locked file throws
                // to the caller before this point, and only the deserialization errors below are
                // caught.
                if (serializer == null) InitializeSerializer();
                try {
                    newProject = (Project)serializer.Deserialize(sr);
                } catch (InvalidOperationException e) {
                    MessageBox.Show(string.Format("Unable to read project {0}: {1}", filename, e.Message), "Error");
                    return false;
                }
                if (projectOpened != null) {
                    projectOpened(newProject, EventArgs.Empty);
                }
            }
            Application.Instance.Project = newProject;
            return true;
        }


        /// <summary>
        /// Needs an open project. ProjectClosing handlers can cancel the close, and then the
        /// project stays installed.
        /// </summary>
        public static bool CloseProject() {
            Project p = Application.Instance.Project;
            Debug.Assert(p != null);
            if (projectClosing !=null) {
                CancelEventArgs e = new CancelEventArgs();
                projectClosing(p,e);
                if (e.Cancel)
                    return false;
            }

            // The project is cleared before ProjectClosed runs, so its handlers see no current
            // project but get the closed one as sender.
            Application.Instance.Project = null;

            if (projectClosed != null) {
                projectClosed(p,EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// StreamWriter creates the file or truncates it, and the whole project, including its
        /// Items list, is written over the old contents.
        /// </summary>
        protected override void SaveInternal() {
            if (serializer == null) InitializeSerializer();
            using (StreamWriter sw = new StreamWriter(Filename)) {
                serializer.Serialize(sw, this);
            }
        }

        private static void InitializeSerializer() {
            serializer = new XmlSerializer(typeof(Project));
        }
    }
}
