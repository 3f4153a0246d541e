/*
 * Shows the open project as a tree: a root node with the project's display name and one child per
 * item. The tree is rebuilt from scratch whenever the project reports an item change. Static
 * Project events attach and detach the one tracked project, so opening or creating asserts that no
 * project is held and closing asserts that one is. Item nodes keep their text in step with their
 * item's display name. A left click asks the application to open the clicked item, and a right
 * click shows the node's context menu if it has one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Controls
{
    [ToolboxItem(true)]
    public  class ProjectExplorer : UserControl
    {
        public ProjectExplorer()
        {
            InitializeComponent();
            treeView.MouseUp += new MouseEventHandler(treeView_MouseUp);
                                    
            // These static events tie this control to every project that is opened, created or
            // closed, not to one instance.
            Project.ProjectClosed += new EventHandler<EventArgs>(Project_ProjectClosed);
            Project.ProjectOpened += new EventHandler<EventArgs>(Project_ProjectOpened);
            Project.ProjectCreated += new EventHandler<EventArgs>(Project_ProjectCreated);
        }


        public void BindActions()
        {
        }

        void Project_ProjectClosed(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(project != null);

            // Unsubscribing before dropping the reference keeps later changes to the closed
            // project from rebuilding the cleared tree.
            project.ItemChanged -= new EventHandler<EventArgs>(project_ItemChanged);
            project = null;
            treeView.Nodes.Clear();
        }

        void Project_ProjectOpened(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(project == null);

            // The project is taken from the event sender and subscribed before the first build, so
            // any later item change triggers a rebuild.
            project = sender as Project;
            project.ItemChanged +=new EventHandler<EventArgs>(project_ItemChanged);
            
            addNodesForProject(project);
        }

        void Project_ProjectCreated(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(project == null);

            project = sender as Project;
            project.ItemChanged += new EventHandler<EventArgs>(project_ItemChanged);
            addNodesForProject(project); 
        }

        private void addNodesForProject(Project project)
        {
            // Image index 1 is the project.png entry of nodeImageList; items become direct
            // children, so the tree is two levels deep.
            TreeNode rootNode = new TreeNode(project.DisplayName);
            rootNode.ImageIndex = 1;
            rootNode.SelectedImageIndex = 1;

            treeView.SuspendLayout();

            // An empty project still gets its root node with no children.
            foreach (ItemBase item in project.Items)
            {
                ItemTreeNode node = new ItemTreeNode(item);
                rootNode.Nodes.Add(node);            
            }

            treeView.Nodes.Add(rootNode);
            treeView.ExpandAll();
            
            treeView.ResumeLayout();
        }

        private void project_ItemChanged(object sender, EventArgs e)
        {
            // Every change clears and rebuilds the whole tree, so the selected node is lost and
            // ExpandAll reopens every node.
            treeView.Nodes.Clear();
            addNodesForProject(project);
        }

        /// <summary>
        /// A custom node for the project explorer tree
        /// </summary>
        public class ItemTreeNode : TreeNode
        {
            /// <summary>
            /// The node's text starts as this item's display name, and both the display name and
            /// file name events reset it to the current display name.
            /// </summary>
            private ItemBase item;

            public ItemBase Item
            {
                get
                {
                    return item;
                }
            }

            public ItemTreeNode(ItemBase item) : base(item.DisplayName)
            {
                this.item = item;
                this.item.ItemDisplayNameChanged += new EventHandler<EventArgs>(item_ItemDisplayNameChanged);
                this.item.ItemFilenameChanged += new EventHandler<EventArgs>(item_ItemFilenameChanged);
            }

            void item_ItemFilenameChanged(object sender, EventArgs e)
            {
                Text = ((ItemBase)sender).DisplayName;
            }

            void item_ItemDisplayNameChanged(object sender, EventArgs e)
            {
                Text = ((ItemBase)sender).DisplayName;
            }

        }

        private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
        }

        private void treeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
        }

        

        private void treeView_MouseUp(object sender, MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
                    
            // A single right click first selects the node under the pointer, then shows its menu
            // at the pointer position relative to the tree.
            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                TreeNode node = treeView.GetNodeAt(p);
                if (node != null)
                {
                    treeView.SelectedNode = node;
                    if( node.ContextMenuStrip != null)
                    {
                        node.ContextMenuStrip.Show(treeView, p);
                    }
                    
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Any left click on an item node asks the application to open its item; the root
                // is a plain TreeNode, so clicking it only selects it.
                TreeNode node = treeView.GetNodeAt(p);

                if (node != null)
                {
                    treeView.SelectedNode = node;

                    if (node is ItemTreeNode)
                    {
                        Application.Instance.AddOpenItem(((ItemTreeNode)node).Item);
                    }
                }
               
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView = new System.Windows.Forms.TreeView();
            this.nodeImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageList = this.nodeImageList;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(266, 458);
            this.treeView.TabIndex = 0;
            this.treeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
            // 
            // nodeImageList
            // 
            this.nodeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.nodeImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.nodeImageList.Images.AddRange(new System.Drawing.Image[] { Configuration.Resources.Unknown, Configuration.Resources.project, Configuration.Resources.Folder, Configuration.Resources.FolderOpen, Configuration.Resources.Text, Configuration.Resources.ModelFile });
            this.nodeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.nodeImageList.Images.SetKeyName(0, "Unknown.png");
            this.nodeImageList.Images.SetKeyName(1, "project.png");
            this.nodeImageList.Images.SetKeyName(2, "Folder.png");
            this.nodeImageList.Images.SetKeyName(3, "FolderOpen.png");
            this.nodeImageList.Images.SetKeyName(4, "Text.png");
            this.nodeImageList.Images.SetKeyName(5, "ModelFile.png");
            // 
            // ProjectExplorer
            // 
            this.Controls.Add(this.treeView);
            this.Name = "ProjectExplorer";
            this.Size = new System.Drawing.Size(266, 458);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ImageList nodeImageList;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The project currently shown, or null while none is open; only the static project event
        /// handlers set or clear it.
        /// </summary>
        private Project project = null;

    }
}
