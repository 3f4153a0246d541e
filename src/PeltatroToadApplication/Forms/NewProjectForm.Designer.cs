namespace Peltatro.Toad.Application.Forms
{
    partial class NewProjectForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Default", 0);
            this.projectTemplateListView = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.locationTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.contentPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.label3);
            this.contentPanel.Controls.Add(this.locationTextBox);
            this.contentPanel.Controls.Add(this.browseButton);
            this.contentPanel.Controls.Add(this.label2);
            this.contentPanel.Controls.Add(this.label1);
            this.contentPanel.Controls.Add(this.nameTextBox);
            this.contentPanel.Controls.Add(this.projectTemplateListView);
            this.contentPanel.Size = new System.Drawing.Size(545, 272);
            // 
            // headerPanel
            // 
            this.headerPanel.Size = new System.Drawing.Size(545, 82);
            // 
            // dialogHeadingLabel
            // 
            this.dialogHeadingLabel.Size = new System.Drawing.Size(141, 25);
            this.dialogHeadingLabel.Text = "New Project";
            // 
            // projectTemplateListView
            // 
            this.projectTemplateListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.projectTemplateListView.LargeImageList = this.imageList1;
            this.projectTemplateListView.Location = new System.Drawing.Point(29, 32);
            this.projectTemplateListView.Name = "projectTemplateListView";
            this.projectTemplateListView.Size = new System.Drawing.Size(485, 123);
            this.projectTemplateListView.SmallImageList = this.imageList1;
            this.projectTemplateListView.TabIndex = 0;
            this.projectTemplateListView.UseCompatibleStateImageBehavior = false;
            // 
            // imageList1
            // 
            this.imageList1.Images.Add(Configuration.Resources.project);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "gezel_project.png");
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(29, 184);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(485, 20);
            this.nameTextBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Project Template:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 210);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Location:";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(483, 226);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(31, 21);
            this.browseButton.TabIndex = 4;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // locationTextBox
            // 
            this.locationTextBox.Location = new System.Drawing.Point(30, 227);
            this.locationTextBox.Name = "locationTextBox";
            this.locationTextBox.Size = new System.Drawing.Size(447, 20);
            this.locationTextBox.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 167);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Project name:";
            // 
            // NewProjectForm
            // 
            this.ClientSize = new System.Drawing.Size(545, 411);
            this.Name = "NewProjectForm";
            this.Text = "New Project";
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox nameTextBox;
        /// <summary>
        /// Holds the single "Default" template item. The constructor selects index 0, so this list
        /// needs at least one item.
        /// </summary>
        private System.Windows.Forms.ListView projectTemplateListView;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// OnClosing requires this folder to exist before creating the project folder inside it.
        /// </summary>
        private System.Windows.Forms.TextBox locationTextBox;
    }
}
