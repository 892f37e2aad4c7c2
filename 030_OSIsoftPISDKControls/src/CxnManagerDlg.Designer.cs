namespace OSIsoft.PISDKControls
{
    partial class CxnManagerDlg
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CxnManagerDlg));
            this.serversToolStripMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disonnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.aliasesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportKSTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.iconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBoxesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showTooltipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.closeButton = new System.Windows.Forms.Button();
            this.cxnMgr1 = new CxnMgr();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // serversToolStripMenu
            // 
            this.serversToolStripMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.connectAsToolStripMenuItem,
            this.disonnectToolStripMenuItem,
            this.toolStripSeparator1,
            this.addServerToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.toolStripSeparator2,
            this.aliasesToolStripMenuItem,
            this.toolStripSeparator3,
            this.propertiesMenuItem});
            this.serversToolStripMenu.Name = "serversToolStripMenu";
            resources.ApplyResources(this.serversToolStripMenu, "serversToolStripMenu");
            this.serversToolStripMenu.DropDownOpening += new System.EventHandler(this.serversToolStripMenu_DropDownOpening);
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            resources.ApplyResources(this.connectToolStripMenuItem, "connectToolStripMenuItem");
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // connectAsToolStripMenuItem
            // 
            this.connectAsToolStripMenuItem.Name = "connectAsToolStripMenuItem";
            resources.ApplyResources(this.connectAsToolStripMenuItem, "connectAsToolStripMenuItem");
            this.connectAsToolStripMenuItem.Click += new System.EventHandler(this.connectAsToolStripMenuItem_Click);
            // 
            // disonnectToolStripMenuItem
            // 
            this.disonnectToolStripMenuItem.Name = "disonnectToolStripMenuItem";
            resources.ApplyResources(this.disonnectToolStripMenuItem, "disonnectToolStripMenuItem");
            this.disonnectToolStripMenuItem.Click += new System.EventHandler(this.disonnectToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // addServerToolStripMenuItem
            // 
            this.addServerToolStripMenuItem.Name = "addServerToolStripMenuItem";
            resources.ApplyResources(this.addServerToolStripMenuItem, "addServerToolStripMenuItem");
            this.addServerToolStripMenuItem.Click += new System.EventHandler(this.addServerToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            resources.ApplyResources(this.removeToolStripMenuItem, "removeToolStripMenuItem");
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // aliasesToolStripMenuItem
            // 
            this.aliasesToolStripMenuItem.Name = "aliasesToolStripMenuItem";
            resources.ApplyResources(this.aliasesToolStripMenuItem, "aliasesToolStripMenuItem");
            this.aliasesToolStripMenuItem.Click += new System.EventHandler(this.aliasesToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // propertiesMenuItem
            // 
            this.propertiesMenuItem.Name = "propertiesMenuItem";
            resources.ApplyResources(this.propertiesMenuItem, "propertiesMenuItem");
            this.propertiesMenuItem.Click += new System.EventHandler(this.propertiesMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.exportKSTToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // exportKSTToolStripMenuItem
            // 
            this.exportKSTToolStripMenuItem.Name = "exportKSTToolStripMenuItem";
            resources.ApplyResources(this.exportKSTToolStripMenuItem, "exportKSTToolStripMenuItem");
            this.exportKSTToolStripMenuItem.Click += new System.EventHandler(this.exportKSTToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem1,
            this.refreshToolStripMenuItem,
            this.columnsToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // optionsToolStripMenuItem1
            // 
            this.optionsToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iconsToolStripMenuItem,
            this.checkBoxesToolStripMenuItem,
            this.showTooltipsToolStripMenuItem});
            this.optionsToolStripMenuItem1.Name = "optionsToolStripMenuItem1";
            resources.ApplyResources(this.optionsToolStripMenuItem1, "optionsToolStripMenuItem1");
            this.optionsToolStripMenuItem1.DropDownOpening += new System.EventHandler(this.optionsToolStripMenuItem1_DropDownOpening);
            // 
            // iconsToolStripMenuItem
            // 
            this.iconsToolStripMenuItem.CheckOnClick = true;
            this.iconsToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.iconsToolStripMenuItem.Name = "iconsToolStripMenuItem";
            resources.ApplyResources(this.iconsToolStripMenuItem, "iconsToolStripMenuItem");
            this.iconsToolStripMenuItem.Click += new System.EventHandler(this.iconsToolStripMenuItem_Click);
            // 
            // checkBoxesToolStripMenuItem
            // 
            this.checkBoxesToolStripMenuItem.CheckOnClick = true;
            this.checkBoxesToolStripMenuItem.Name = "checkBoxesToolStripMenuItem";
            resources.ApplyResources(this.checkBoxesToolStripMenuItem, "checkBoxesToolStripMenuItem");
            this.checkBoxesToolStripMenuItem.Click += new System.EventHandler(this.checkBoxesToolStripMenuItem_Click);
            // 
            // showTooltipsToolStripMenuItem
            // 
            this.showTooltipsToolStripMenuItem.CheckOnClick = true;
            this.showTooltipsToolStripMenuItem.Name = "showTooltipsToolStripMenuItem";
            resources.ApplyResources(this.showTooltipsToolStripMenuItem, "showTooltipsToolStripMenuItem");
            this.showTooltipsToolStripMenuItem.Click += new System.EventHandler(this.showTooltipsToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // columnsToolStripMenuItem
            // 
            this.columnsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.columnsToolStripMenuItem.Name = "columnsToolStripMenuItem";
            resources.ApplyResources(this.columnsToolStripMenuItem, "columnsToolStripMenuItem");
            this.columnsToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.columnsToolStripMenuItem_DropDownItemClicked);
            this.columnsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.columnsToolStripMenuItem_DropDownOpening);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.CheckOnClick = true;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serversToolStripMenu,
            this.toolsToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabStop = true;
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // cxnMgr1
            // 
            resources.ApplyResources(this.cxnMgr1, "cxnMgr1");
            this.cxnMgr1.MinimumSize = new System.Drawing.Size(160, 130);
            this.cxnMgr1.Name = "cxnMgr1";
            this.cxnMgr1.ReadOnly = true;
            this.cxnMgr1.ShowColumnHeaders = false;
            this.cxnMgr1.ShowImages = false;
            // 
            // CxnManagerDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.Controls.Add(this.cxnMgr1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.closeButton);
            this.Name = "CxnManagerDlg";
            this.Load += new System.EventHandler(this.CxnManagerDlg_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CxnManagerDlg_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CxnMgr cxnMgr1;
        private System.Windows.Forms.ToolStripMenuItem serversToolStripMenu;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disonnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem aliasesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem propertiesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportKSTToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem iconsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkBoxesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showTooltipsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem columnsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.Button closeButton;
    }
}
