namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFSecurityIdentityMappingsPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSecurityIdentityMappingsPage));
            this.mappingsListView = new OSIsoft.AF.UI.AFListView();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.addBtn = new System.Windows.Forms.Button();
            this.removeBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mappingsListView
            // 
            resources.ApplyResources( this.mappingsListView, "mappingsListView" );
            this.mappingsListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.nameColumnHeader,
            this.descriptionColumnHeader} );
            this.mappingsListView.HideSelection = false;
            this.mappingsListView.Name = "mappingsListView";
            this.mappingsListView.ShowItemToolTips = true;
            this.mappingsListView.UseCompatibleStateImageBehavior = false;
            this.mappingsListView.View = System.Windows.Forms.View.Details;
            this.mappingsListView.SelectionChanged += new System.EventHandler<System.EventArgs>( this.mappingsListView_SelectionChanged );
            // 
            // nameColumnHeader
            // 
            resources.ApplyResources( this.nameColumnHeader, "nameColumnHeader" );
            // 
            // descriptionColumnHeader
            // 
            resources.ApplyResources( this.descriptionColumnHeader, "descriptionColumnHeader" );
            // 
            // addBtn
            // 
            resources.ApplyResources( this.addBtn, "addBtn" );
            this.addBtn.Name = "addBtn";
            this.addBtn.UseVisualStyleBackColor = true;
            this.addBtn.Click += new System.EventHandler( this.addBtn_Click );
            // 
            // removeBtn
            // 
            resources.ApplyResources( this.removeBtn, "removeBtn" );
            this.removeBtn.Name = "removeBtn";
            this.removeBtn.UseVisualStyleBackColor = true;
            this.removeBtn.Click += new System.EventHandler( this.removeBtn_Click );
            // 
            // AFSecurityIdentityMappingsPage
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.removeBtn );
            this.Controls.Add( this.addBtn );
            this.Controls.Add( this.mappingsListView );
            this.Name = "AFSecurityIdentityMappingsPage";
            this.ResumeLayout( false );

        }

        #endregion

        private OSIsoft.AF.UI.AFListView mappingsListView;
        private System.Windows.Forms.ColumnHeader nameColumnHeader;
        private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
        private System.Windows.Forms.Button addBtn;
        private System.Windows.Forms.Button removeBtn;
    }
}
