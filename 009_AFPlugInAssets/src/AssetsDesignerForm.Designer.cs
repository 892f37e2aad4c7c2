namespace AFPlugInAssets
{
    partial class AssetsDesignerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OSIsoft.AF.UI.AFToolStrip toolStrip1;
        private OSIsoft.AF.UI.AFViewControl afViewer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private OSIsoft.AF.UI.AFTreeView afBrowser;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemImport;
        private System.Windows.Forms.ToolStripMenuItem menuItemExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private OSIsoft.AF.UI.AFToolStripTextBox txtSearch;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem btnSearchTableConnections;
        private System.Windows.Forms.ToolStripButton btnNewTransfer;
        private System.Windows.Forms.ToolStripSeparator toolStripNewSeparator;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewTransfer;
        private System.Windows.Forms.ToolStripSeparator menuItemNewToolStripSeparator;
        private System.Windows.Forms.ToolStripSplitButton btnNewElement;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewElement;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewModel;
        private System.Windows.Forms.ToolStripSplitButton btnNewLibrary;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewCategory;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewTemplate;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewEnumerationSet;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewTable;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewTableConnection;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewElement;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewModel;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewCategory;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewElementTemplate;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewEnumerationSet;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewTable;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewTableConnection;
        private System.Windows.Forms.ToolStripMenuItem tsItemNewReferenceType;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewReferenceType;
        private System.Windows.Forms.ToolStripButton btnNewThing;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewEventFrame;
        private System.Windows.Forms.ToolStripButton btnNewEventFrame;
        private System.Windows.Forms.ToolStripMenuItem menuItemElementAttributeSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemEventFrameAttributeSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemTransferAttributeSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemTagSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemEventFrameSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemTransferSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemElementSearch;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssetsDesignerForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewEventFrame = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewModel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewElementTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewEnumerationSet = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewReferenceType = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewTable = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewTableConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewTransfer = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewElement = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemImport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemElementSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEventFrameSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTransferSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemElementAttributeSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEventFrameAttributeSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTransferAttributeSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTagSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.afBrowser = new OSIsoft.AF.UI.AFTreeView();
            this.toolStrip1 = new OSIsoft.AF.UI.AFToolStrip();
            this.btnNewElement = new System.Windows.Forms.ToolStripSplitButton();
            this.tsItemNewElement = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewModel = new System.Windows.Forms.ToolStripMenuItem();
            this.btnNewEventFrame = new System.Windows.Forms.ToolStripButton();
            this.btnNewTransfer = new System.Windows.Forms.ToolStripButton();
            this.btnNewLibrary = new System.Windows.Forms.ToolStripSplitButton();
            this.tsItemNewCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewEnumerationSet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewReferenceType = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewTable = new System.Windows.Forms.ToolStripMenuItem();
            this.tsItemNewTableConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.btnNewThing = new System.Windows.Forms.ToolStripButton();
            this.toolStripNewSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.txtSearch = new OSIsoft.AF.UI.AFToolStripTextBox();
            this.btnSearchTableConnections = new System.Windows.Forms.ToolStripMenuItem();
            this.afViewer = new OSIsoft.AF.UI.AFViewControl();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.searchToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNewEventFrame,
            this.menuItemNewModel,
            this.menuItemNewCategory,
            this.menuItemNewElementTemplate,
            this.menuItemNewEnumerationSet,
            this.menuItemNewReferenceType,
            this.menuItemNewTable,
            this.menuItemNewTableConnection,
            this.menuItemNewTransfer,
            this.menuItemNewElement,
            this.menuItemNewToolStripSeparator,
            this.menuItemImport,
            this.menuItemExport,
            this.toolStripSeparator6});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.MergeIndex = 100;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // menuItemNewEventFrame
            // 
            this.menuItemNewEventFrame.MergeIndex = 140;
            this.menuItemNewEventFrame.Name = "menuItemNewEventFrame";
            resources.ApplyResources(this.menuItemNewEventFrame, "menuItemNewEventFrame");
            this.menuItemNewEventFrame.Click += new System.EventHandler(this.btnNewEventFrame_Click);
            // 
            // menuItemNewModel
            // 
            this.menuItemNewModel.MergeIndex = 140;
            this.menuItemNewModel.Name = "menuItemNewModel";
            resources.ApplyResources(this.menuItemNewModel, "menuItemNewModel");
            this.menuItemNewModel.Click += new System.EventHandler(this.btnNewModel_Click);
            // 
            // menuItemNewCategory
            // 
            this.menuItemNewCategory.MergeIndex = 140;
            this.menuItemNewCategory.Name = "menuItemNewCategory";
            resources.ApplyResources(this.menuItemNewCategory, "menuItemNewCategory");
            this.menuItemNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
            // 
            // menuItemNewElementTemplate
            // 
            this.menuItemNewElementTemplate.MergeIndex = 140;
            this.menuItemNewElementTemplate.Name = "menuItemNewElementTemplate";
            resources.ApplyResources(this.menuItemNewElementTemplate, "menuItemNewElementTemplate");
            this.menuItemNewElementTemplate.Click += new System.EventHandler(this.btnNewElementTemplate_Click);
            // 
            // menuItemNewEnumerationSet
            // 
            this.menuItemNewEnumerationSet.MergeIndex = 140;
            this.menuItemNewEnumerationSet.Name = "menuItemNewEnumerationSet";
            resources.ApplyResources(this.menuItemNewEnumerationSet, "menuItemNewEnumerationSet");
            this.menuItemNewEnumerationSet.Click += new System.EventHandler(this.btnNewEnumerationSet_Click);
            // 
            // menuItemNewReferenceType
            // 
            this.menuItemNewReferenceType.MergeIndex = 140;
            this.menuItemNewReferenceType.Name = "menuItemNewReferenceType";
            resources.ApplyResources(this.menuItemNewReferenceType, "menuItemNewReferenceType");
            this.menuItemNewReferenceType.Click += new System.EventHandler(this.btnNewReferenceType_Click);
            // 
            // menuItemNewTable
            // 
            this.menuItemNewTable.MergeIndex = 140;
            this.menuItemNewTable.Name = "menuItemNewTable";
            resources.ApplyResources(this.menuItemNewTable, "menuItemNewTable");
            this.menuItemNewTable.Click += new System.EventHandler(this.btnNewTable_Click);
            // 
            // menuItemNewTableConnection
            // 
            this.menuItemNewTableConnection.MergeIndex = 140;
            this.menuItemNewTableConnection.Name = "menuItemNewTableConnection";
            resources.ApplyResources(this.menuItemNewTableConnection, "menuItemNewTableConnection");
            this.menuItemNewTableConnection.Click += new System.EventHandler(this.btnNewTableConnection_Click);
            // 
            // menuItemNewTransfer
            // 
            this.menuItemNewTransfer.MergeIndex = 140;
            this.menuItemNewTransfer.Name = "menuItemNewTransfer";
            resources.ApplyResources(this.menuItemNewTransfer, "menuItemNewTransfer");
            this.menuItemNewTransfer.Click += new System.EventHandler(this.btnNewTransfer_Click);
            // 
            // menuItemNewElement
            // 
            this.menuItemNewElement.MergeIndex = 140;
            this.menuItemNewElement.Name = "menuItemNewElement";
            resources.ApplyResources(this.menuItemNewElement, "menuItemNewElement");
            this.menuItemNewElement.Click += new System.EventHandler(this.btnNewElement_Click);
            // 
            // menuItemNewToolStripSeparator
            // 
            this.menuItemNewToolStripSeparator.MergeIndex = 141;
            this.menuItemNewToolStripSeparator.Name = "menuItemNewToolStripSeparator";
            resources.ApplyResources(this.menuItemNewToolStripSeparator, "menuItemNewToolStripSeparator");
            // 
            // menuItemImport
            // 
            this.menuItemImport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemImport.MergeIndex = 150;
            this.menuItemImport.Name = "menuItemImport";
            resources.ApplyResources(this.menuItemImport, "menuItemImport");
            this.menuItemImport.Click += new System.EventHandler(this.menuItemImport_Click);
            // 
            // menuItemExport
            // 
            this.menuItemExport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemExport.MergeIndex = 150;
            this.menuItemExport.Name = "menuItemExport";
            resources.ApplyResources(this.menuItemExport, "menuItemExport");
            this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.MergeIndex = 151;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemElementSearch,
            this.menuItemEventFrameSearch,
            this.menuItemTransferSearch,
            this.menuItemElementAttributeSearch,
            this.menuItemEventFrameAttributeSearch,
            this.menuItemTransferAttributeSearch,
            this.menuItemTagSearch});
            this.searchToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.searchToolStripMenuItem.MergeIndex = 200;
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            resources.ApplyResources(this.searchToolStripMenuItem, "searchToolStripMenuItem");
            // 
            // menuItemElementSearch
            // 
            this.menuItemElementSearch.Name = "menuItemElementSearch";
            resources.ApplyResources(this.menuItemElementSearch, "menuItemElementSearch");
            this.menuItemElementSearch.Click += new System.EventHandler(this.menuItemElementSearch_Click);
            // 
            // menuItemEventFrameSearch
            // 
            this.menuItemEventFrameSearch.Name = "menuItemEventFrameSearch";
            resources.ApplyResources(this.menuItemEventFrameSearch, "menuItemEventFrameSearch");
            this.menuItemEventFrameSearch.Click += new System.EventHandler(this.menuItemEventFrameSearch_Click);
            // 
            // menuItemTransferSearch
            // 
            this.menuItemTransferSearch.Name = "menuItemTransferSearch";
            resources.ApplyResources(this.menuItemTransferSearch, "menuItemTransferSearch");
            this.menuItemTransferSearch.Click += new System.EventHandler(this.menuItemTransferSearch_Click);
            // 
            // menuItemElementAttributeSearch
            // 
            this.menuItemElementAttributeSearch.Name = "menuItemElementAttributeSearch";
            resources.ApplyResources(this.menuItemElementAttributeSearch, "menuItemElementAttributeSearch");
            this.menuItemElementAttributeSearch.Click += new System.EventHandler(this.menuItemAdvancedAttributeSearch_Click);
            // 
            // menuItemEventFrameAttributeSearch
            // 
            this.menuItemEventFrameAttributeSearch.Name = "menuItemEventFrameAttributeSearch";
            resources.ApplyResources(this.menuItemEventFrameAttributeSearch, "menuItemEventFrameAttributeSearch");
            this.menuItemEventFrameAttributeSearch.Click += new System.EventHandler(this.menuItemEventFrameAttributeSearch_Click);
            // 
            // menuItemTransferAttributeSearch
            // 
            this.menuItemTransferAttributeSearch.Name = "menuItemTransferAttributeSearch";
            resources.ApplyResources(this.menuItemTransferAttributeSearch, "menuItemTransferAttributeSearch");
            this.menuItemTransferAttributeSearch.Click += new System.EventHandler(this.menuItemTransferAttributeSearch_Click);
            // 
            // menuItemTagSearch
            // 
            this.menuItemTagSearch.Name = "menuItemTagSearch";
            resources.ApplyResources(this.menuItemTagSearch, "menuItemTagSearch");
            this.menuItemTagSearch.Click += new System.EventHandler(this.menuItemTagSearch_Click);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // afBrowser
            // 
            this.afBrowser.AllowDrop = true;
            this.afBrowser.HideSelection = false;
            resources.ApplyResources(this.afBrowser, "afBrowser");
            this.afBrowser.Name = "afBrowser";
            this.afBrowser.ShowCases = false;
            this.afBrowser.ShowLayers = false;
            this.afBrowser.ShowModels = false;
            this.afBrowser.ShowNodeToolTips = true;
            this.afBrowser.ShowPlugIns = false;
            this.afBrowser.MenuItemClicked += new OSIsoft.AF.UI.MenuItemClickedEventHandler(this.AFBrowser_MenuItemClicked);
            this.afBrowser.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.AFBrowser_BeforeSelect);
            this.afBrowser.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AFBrowser_AfterSelect);
            this.afBrowser.Enter += new System.EventHandler(this.AFBrowser_FocusEnter);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewElement,
            this.btnNewEventFrame,
            this.btnNewTransfer,
            this.btnNewLibrary,
            this.btnNewThing,
            this.toolStripNewSeparator,
            this.txtSearch});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewElement
            // 
            this.btnNewElement.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsItemNewElement,
            this.tsItemNewModel});
            resources.ApplyResources(this.btnNewElement, "btnNewElement");
            this.btnNewElement.Name = "btnNewElement";
            this.btnNewElement.ButtonClick += new System.EventHandler(this.btnNewElement_Click);
            // 
            // tsItemNewElement
            // 
            this.tsItemNewElement.Name = "tsItemNewElement";
            resources.ApplyResources(this.tsItemNewElement, "tsItemNewElement");
            this.tsItemNewElement.Click += new System.EventHandler(this.btnNewElement_Click);
            // 
            // tsItemNewModel
            // 
            this.tsItemNewModel.Name = "tsItemNewModel";
            resources.ApplyResources(this.tsItemNewModel, "tsItemNewModel");
            this.tsItemNewModel.Click += new System.EventHandler(this.btnNewModel_Click);
            // 
            // btnNewEventFrame
            // 
            resources.ApplyResources(this.btnNewEventFrame, "btnNewEventFrame");
            this.btnNewEventFrame.Name = "btnNewEventFrame";
            this.btnNewEventFrame.Click += new System.EventHandler(this.btnNewEventFrame_Click);
            // 
            // btnNewTransfer
            // 
            resources.ApplyResources(this.btnNewTransfer, "btnNewTransfer");
            this.btnNewTransfer.Name = "btnNewTransfer";
            this.btnNewTransfer.Click += new System.EventHandler(this.btnNewTransfer_Click);
            // 
            // btnNewLibrary
            // 
            this.btnNewLibrary.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsItemNewCategory,
            this.tsItemNewTemplate,
            this.tsItemNewEnumerationSet,
            this.tsItemNewReferenceType,
            this.tsItemNewTable,
            this.tsItemNewTableConnection});
            resources.ApplyResources(this.btnNewLibrary, "btnNewLibrary");
            this.btnNewLibrary.Name = "btnNewLibrary";
            this.btnNewLibrary.ButtonClick += new System.EventHandler(this.btnNewLibrary_ButtonClick);
            // 
            // tsItemNewCategory
            // 
            this.tsItemNewCategory.Name = "tsItemNewCategory";
            resources.ApplyResources(this.tsItemNewCategory, "tsItemNewCategory");
            this.tsItemNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
            // 
            // tsItemNewTemplate
            // 
            this.tsItemNewTemplate.Name = "tsItemNewTemplate";
            resources.ApplyResources(this.tsItemNewTemplate, "tsItemNewTemplate");
            this.tsItemNewTemplate.Click += new System.EventHandler(this.btnNewElementTemplate_Click);
            // 
            // tsItemNewEnumerationSet
            // 
            this.tsItemNewEnumerationSet.Name = "tsItemNewEnumerationSet";
            resources.ApplyResources(this.tsItemNewEnumerationSet, "tsItemNewEnumerationSet");
            this.tsItemNewEnumerationSet.Click += new System.EventHandler(this.btnNewEnumerationSet_Click);
            // 
            // tsItemNewReferenceType
            // 
            this.tsItemNewReferenceType.Name = "tsItemNewReferenceType";
            resources.ApplyResources(this.tsItemNewReferenceType, "tsItemNewReferenceType");
            this.tsItemNewReferenceType.Click += new System.EventHandler(this.btnNewReferenceType_Click);
            // 
            // tsItemNewTable
            // 
            this.tsItemNewTable.Name = "tsItemNewTable";
            resources.ApplyResources(this.tsItemNewTable, "tsItemNewTable");
            this.tsItemNewTable.Click += new System.EventHandler(this.btnNewTable_Click);
            // 
            // tsItemNewTableConnection
            // 
            this.tsItemNewTableConnection.Name = "tsItemNewTableConnection";
            resources.ApplyResources(this.tsItemNewTableConnection, "tsItemNewTableConnection");
            this.tsItemNewTableConnection.Click += new System.EventHandler(this.btnNewTableConnection_Click);
            // 
            // btnNewThing
            // 
            resources.ApplyResources(this.btnNewThing, "btnNewThing");
            this.btnNewThing.Name = "btnNewThing";
            this.btnNewThing.Click += new System.EventHandler(this.btnNewThing_Click);
            // 
            // toolStripNewSeparator
            // 
            this.toolStripNewSeparator.Name = "toolStripNewSeparator";
            resources.ApplyResources(this.toolStripNewSeparator, "toolStripNewSeparator");
            // 
            // txtSearch
            // 
            this.txtSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.txtSearch.MergeIndex = 900;
            this.txtSearch.Name = "txtSearch";
            // 
            // btnSearchTableConnections
            // 
            this.btnSearchTableConnections.Name = "btnSearchTableConnections";
            resources.ApplyResources(this.btnSearchTableConnections, "btnSearchTableConnections");
            // 
            // afViewer
            // 
            resources.ApplyResources(this.afViewer, "afViewer");
            this.afViewer.BackColor = System.Drawing.SystemColors.Control;
            this.afViewer.DisplayPathLabel = false;
            this.afViewer.HelpContext = ((long)(0));
            this.afViewer.Name = "afViewer";
            this.afViewer.MenuItemClicked += new OSIsoft.AF.UI.MenuItemClickedEventHandler(this.afViewer_MenuItemClicked);
            this.afViewer.PageChange += new OSIsoft.AF.UI.PageChangeEventHandler(this.AFViewer_PageChange);
            this.afViewer.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.AFViewer_ItemSelected);
            this.afViewer.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.AFViewer_ItemDoubleClick);
            this.afViewer.DirtyChange += new OSIsoft.AF.UI.DirtyChangeEventHandler(this.AFViewer_DirtyChange);
            this.afViewer.Enter += new System.EventHandler(this.AFViewer_GotFocus);
            // 
            // AssetsDesignerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afBrowser);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.afViewer);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "AssetsDesignerForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
