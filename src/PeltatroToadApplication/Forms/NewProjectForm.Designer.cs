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
            this.templateImageList = new System.Windows.Forms.ImageList(this.components);
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.templateLabel = new System.Windows.Forms.Label();
            this.locationLabel = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.locationTextBox = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.contentPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.nameLabel);
            this.contentPanel.Controls.Add(this.locationTextBox);
            this.contentPanel.Controls.Add(this.browseButton);
            this.contentPanel.Controls.Add(this.locationLabel);
            this.contentPanel.Controls.Add(this.templateLabel);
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
            this.projectTemplateListView.LargeImageList = this.templateImageList;
            this.projectTemplateListView.Location = new System.Drawing.Point(29, 32);
            this.projectTemplateListView.Name = "projectTemplateListView";
            this.projectTemplateListView.Size = new System.Drawing.Size(485, 123);
            this.projectTemplateListView.SmallImageList = this.templateImageList;
            this.projectTemplateListView.TabIndex = 0;
            this.projectTemplateListView.UseCompatibleStateImageBehavior = false;
            // 
            // templateImageList
            // 
            this.templateImageList.Images.Add(Configuration.Resources.project);
            this.templateImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.templateImageList.Images.SetKeyName(0, "gezel_project.png");
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(29, 184);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(485, 20);
            this.nameTextBox.TabIndex = 1;
            // 
            // templateLabel
            // 
            this.templateLabel.AutoSize = true;
            this.templateLabel.Location = new System.Drawing.Point(27, 12);
            this.templateLabel.Name = "templateLabel";
            this.templateLabel.Size = new System.Drawing.Size(90, 13);
            this.templateLabel.TabIndex = 2;
            this.templateLabel.Text = "Project Template:";
            // 
            // locationLabel
            // 
            this.locationLabel.AutoSize = true;
            this.locationLabel.Location = new System.Drawing.Point(27, 210);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(51, 13);
            this.locationLabel.TabIndex = 3;
            this.locationLabel.Text = "Location:";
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
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(27, 167);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(72, 13);
            this.nameLabel.TabIndex = 6;
            this.nameLabel.Text = "Project name:";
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
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label templateLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        /// <summary>
        /// Holds the single "Default" template item. The constructor selects index 0, so this list
        /// needs at least one item.
        /// </summary>
        private System.Windows.Forms.ListView projectTemplateListView;
        private System.Windows.Forms.ImageList templateImageList;
        private System.Windows.Forms.Label nameLabel;
        /// <summary>
        /// OnClosing requires this folder to exist before creating the project folder inside it.
        /// </summary>
        private System.Windows.Forms.TextBox locationTextBox;
    }
}
