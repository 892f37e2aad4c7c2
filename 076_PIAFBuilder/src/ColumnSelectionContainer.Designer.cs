namespace PIAFBuilder
{
    partial class ColumnSelectionContainer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Visual Studio-specific method to support the Windows Form Designer
        /// </summary>
        /// <param name="disposing"> release resources if</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnSelectionContainer));
            this.desiredColumnsTreeView = new System.Windows.Forms.TreeView();
            this.listView1 = new System.Windows.Forms.ListView();
            this.objectTypeComboBox = new OSIsoft.AF.UI.AFComboBox();
            this.objectTypeLabel = new System.Windows.Forms.Label();
            this.colDescriptionLabel = new System.Windows.Forms.Label();
            this.selectedColDescTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // desiredColumnsTreeView
            // 
            this.desiredColumnsTreeView.AllowDrop = true;
            resources.ApplyResources(this.desiredColumnsTreeView, "desiredColumnsTreeView");
            this.desiredColumnsTreeView.HideSelection = false;
            this.desiredColumnsTreeView.Name = "desiredColumnsTreeView";
            this.desiredColumnsTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("desiredColumnsTreeView.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("desiredColumnsTreeView.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("desiredColumnsTreeView.Nodes2")))});
            this.desiredColumnsTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.desiredColumnsTreeView.SizeChanged += new System.EventHandler(this.treeView1_SizeChanged);
            this.desiredColumnsTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.desiredColumnsTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
            this.desiredColumnsTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
            this.desiredColumnsTreeView.DragLeave += new System.EventHandler(this.treeView1_DragLeave);
            this.desiredColumnsTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // listView1
            // 
            this.listView1.AllowDrop = true;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
            this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
            this.listView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView1_DragEnter);
            // 
            // objectTypeComboBox
            // 
            resources.ApplyResources(this.objectTypeComboBox, "objectTypeComboBox");
            this.objectTypeComboBox.DropDownHeight = 1200;
            this.objectTypeComboBox.FormattingEnabled = true;
            this.objectTypeComboBox.Name = "objectTypeComboBox";
            // 
            // objectTypeLabel
            // 
            resources.ApplyResources(this.objectTypeLabel, "objectTypeLabel");
            this.objectTypeLabel.Name = "objectTypeLabel";
            // 
            // colDescriptionLabel
            // 
            resources.ApplyResources(this.colDescriptionLabel, "colDescriptionLabel");
            this.colDescriptionLabel.Name = "colDescriptionLabel";
            // 
            // selectedColDescTextBox
            // 
            resources.ApplyResources(this.selectedColDescTextBox, "selectedColDescTextBox");
            this.selectedColDescTextBox.Name = "selectedColDescTextBox";
            this.selectedColDescTextBox.ReadOnly = true;
            // 
            // ColumnSelectionContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.colDescriptionLabel);
            this.Controls.Add(this.selectedColDescTextBox);
            this.Controls.Add(this.objectTypeLabel);
            this.Controls.Add(this.objectTypeComboBox);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.desiredColumnsTreeView);
            this.Name = "ColumnSelectionContainer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        private System.Windows.Forms.TreeView desiredColumnsTreeView;
        private System.Windows.Forms.ListView listView1;
        private OSIsoft.AF.UI.AFComboBox objectTypeComboBox;
        private System.Windows.Forms.Label objectTypeLabel;
        private System.Windows.Forms.Label colDescriptionLabel;
        private System.Windows.Forms.TextBox selectedColDescTextBox;
    }
}
