namespace Peltatro.Toad.Application.Controls
{
    partial class GezelModelExplorer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("a", 3, 3);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("rx", 4, 4);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Datapaths", 1, 1, new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Controllers", 2, 2);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Systems", 2, 2);
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Model", new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode4,
            treeNode5});
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.modelTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // modelTreeView
            // 
            this.modelTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.modelTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modelTreeView.ImageList = this.imageList;
            this.modelTreeView.Location = new System.Drawing.Point(0, 25);
            this.modelTreeView.Name = "modelTreeView";
            treeNode1.ImageIndex = 3;
            treeNode1.Name = "Node2";
            treeNode1.SelectedImageIndex = 3;
            treeNode1.Text = "a";
            treeNode2.ImageIndex = 4;
            treeNode2.Name = "Node3";
            treeNode2.SelectedImageIndex = 4;
            treeNode2.Text = "rx";
            treeNode3.ImageIndex = 1;
            treeNode3.Name = "Node1";
            treeNode3.SelectedImageIndex = 1;
            treeNode3.Text = "Datapaths";
            treeNode4.ImageIndex = 2;
            treeNode4.Name = "Node3";
            treeNode4.SelectedImageIndex = 2;
            treeNode4.Text = "Controllers";
            treeNode5.ImageIndex = 2;
            treeNode5.Name = "Node0";
            treeNode5.SelectedImageIndex = 2;
            treeNode5.Text = "Systems";
            treeNode6.Name = "Node0";
            treeNode6.Text = "Model";
            this.modelTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode6});
            this.modelTreeView.Size = new System.Drawing.Size(301, 260);
            this.modelTreeView.TabIndex = 4;
            this.modelTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.modelTreeView_NodeMouseDoubleClick);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.Images.AddRange(new System.Drawing.Image[] { Configuration.Resources.Classes, Configuration.Resources._struct, Configuration.Resources.Class, Configuration.Resources.publicMethod, Configuration.Resources.privateMethod });
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Classes.png");
            this.imageList.Images.SetKeyName(1, "struct.png");
            this.imageList.Images.SetKeyName(2, "Class.png");
            this.imageList.Images.SetKeyName(3, "publicMethod.png");
            this.imageList.Images.SetKeyName(4, "privateMethod.png");
            // 
            // GezelModelExplorer
            // 
            this.Controls.Add(this.modelTreeView);
            this.Name = "GezelModelExplorer";
            this.Size = new System.Drawing.Size(301, 285);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ToolStrip toolStrip;
        /// <summary>
        /// The sample nodes added in InitializeComponent appear only at design time, because the
        /// constructor clears them at run time.
        /// </summary>
        private System.Windows.Forms.TreeView modelTreeView;
        /// <summary>
        /// The image order fixes the indices that updateModelTreeView assigns to each kind of node.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
    }
}
