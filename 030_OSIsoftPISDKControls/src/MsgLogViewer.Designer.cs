namespace OSIsoft.PISDKControls
{
    partial class MsgLogViewer
    {
        #region Instance Variables

        private System.ComponentModel.IContainer components;

        private ColumnHeaderEx colHeaderID;
        private ColumnHeaderEx colHeaderTime;
        private ColumnHeaderEx colHeaderProgram;
        private ColumnHeaderEx colHeaderMessage;
        private ColumnHeaderEx colHeaderSeverity;
        private ColumnHeaderEx colHeaderPriority;
        private ColumnHeaderEx colHeaderProcessID;
        private ColumnHeaderEx colHeaderProcessOSUSer;
        private ColumnHeaderEx colHeaderSource1;
        private ColumnHeaderEx colHeaderSource2;
        private ColumnHeaderEx colHeaderCategory;
        private ColumnHeaderEx colHeaderOriginHost;
        private ColumnHeaderEx colHeaderOriginOSUser;
        private ColumnHeaderEx colHeaderProcesHost;
        private ColumnHeaderEx colHeaderProcesPIUser;
        private ColumnHeaderEx colHeaderOriginatingPIUser;

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusBarInfo;

        private System.Windows.Forms.GroupBox timeGroupBox;
        private System.Windows.Forms.TextBox startTimeTxt;
        private System.Windows.Forms.Label startTimeLbl;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton abortTsButton;

        private System.Windows.Forms.TextBox endTimeTxt;
        private System.Windows.Forms.Label endTimeLbl;
        private ListViewWithColumnContextMenu MessageList;

        private System.Windows.Forms.GroupBox FiltersGroupBox;
        private System.Windows.Forms.TextBox prgNameTxt;
        private System.Windows.Forms.Label prgFiltLbl;
        private System.Windows.Forms.TextBox messageTxt;
        private System.Windows.Forms.Label msgFiltLbl;
        private System.Windows.Forms.TextBox src1FilterTxt;
        private System.Windows.Forms.Label src1FilterLbl;
        private System.Windows.Forms.ComboBox severityCombo;
        private System.Windows.Forms.ToolStripButton refreshTSButton;
        private System.Windows.Forms.ToolStripButton getMessagesTSButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton optionsTSButton;
        private System.Windows.Forms.Timer autoUpdTimer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ContextMenuStrip msgListContextMenu;
        private System.Windows.Forms.ToolStripMenuItem msgListItem_Copy;
        private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton exportTSButton;
        private System.Windows.Forms.HelpProvider f1HelpProvider;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyErrorStringToolStripMenuItem;

        #endregion Instance Variables

        #region Framework Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgLogViewer));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusBarInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.timeGroupBox = new System.Windows.Forms.GroupBox();
            this.endTimeTxt = new System.Windows.Forms.TextBox();
            this.endTimeLbl = new System.Windows.Forms.Label();
            this.startTimeTxt = new System.Windows.Forms.TextBox();
            this.startTimeLbl = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.getMessagesTSButton = new System.Windows.Forms.ToolStripButton();
            this.abortTsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshTSButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsTSButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exportTSButton = new System.Windows.Forms.ToolStripButton();
            this.FiltersGroupBox = new System.Windows.Forms.GroupBox();
            this.severityCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.prgNameTxt = new System.Windows.Forms.TextBox();
            this.prgFiltLbl = new System.Windows.Forms.Label();
            this.messageTxt = new System.Windows.Forms.TextBox();
            this.msgFiltLbl = new System.Windows.Forms.Label();
            this.src1FilterTxt = new System.Windows.Forms.TextBox();
            this.src1FilterLbl = new System.Windows.Forms.Label();
            this.autoUpdTimer = new System.Windows.Forms.Timer(this.components);
            this.msgListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.msgListItem_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.MessageList = new OSIsoft.PISDKControls.ListViewWithColumnContextMenu();
            this.colHeaderID = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderTime = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderProgram = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderMessage = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderPriority = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderSeverity = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderSource1 = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderSource2 = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderProcessID = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderProcessOSUSer = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderCategory = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderOriginHost = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderOriginOSUser = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderProcesHost = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderProcesPIUser = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.colHeaderOriginatingPIUser = new OSIsoft.PISDKControls.ColumnHeaderEx();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyErrorStringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1.SuspendLayout();
            this.timeGroupBox.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.FiltersGroupBox.SuspendLayout();
            this.msgListContextMenu.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusBarInfo,
            this.toolStripStatusLabel1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.f1HelpProvider.SetShowHelp(this.statusStrip1, ((bool)(resources.GetObject("statusStrip1.ShowHelp"))));
            // 
            // StatusBarInfo
            // 
            this.StatusBarInfo.Name = "StatusBarInfo";
            resources.ApplyResources(this.StatusBarInfo, "StatusBarInfo");
            this.StatusBarInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StatusBarInfo_MouseDown);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // timeGroupBox
            // 
            this.timeGroupBox.Controls.Add(this.endTimeTxt);
            this.timeGroupBox.Controls.Add(this.endTimeLbl);
            this.timeGroupBox.Controls.Add(this.startTimeTxt);
            this.timeGroupBox.Controls.Add(this.startTimeLbl);
            this.f1HelpProvider.SetHelpNavigator(this.timeGroupBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("timeGroupBox.HelpNavigator"))));
            resources.ApplyResources(this.timeGroupBox, "timeGroupBox");
            this.timeGroupBox.Name = "timeGroupBox";
            this.f1HelpProvider.SetShowHelp(this.timeGroupBox, ((bool)(resources.GetObject("timeGroupBox.ShowHelp"))));
            this.timeGroupBox.TabStop = false;
            // 
            // endTimeTxt
            // 
            resources.ApplyResources(this.endTimeTxt, "endTimeTxt");
            this.f1HelpProvider.SetHelpKeyword(this.endTimeTxt, resources.GetString("endTimeTxt.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.endTimeTxt, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("endTimeTxt.HelpNavigator"))));
            this.endTimeTxt.Name = "endTimeTxt";
            this.f1HelpProvider.SetShowHelp(this.endTimeTxt, ((bool)(resources.GetObject("endTimeTxt.ShowHelp"))));
            this.endTimeTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // endTimeLbl
            // 
            resources.ApplyResources(this.endTimeLbl, "endTimeLbl");
            this.endTimeLbl.Name = "endTimeLbl";
            this.f1HelpProvider.SetShowHelp(this.endTimeLbl, ((bool)(resources.GetObject("endTimeLbl.ShowHelp"))));
            // 
            // startTimeTxt
            // 
            resources.ApplyResources(this.startTimeTxt, "startTimeTxt");
            this.f1HelpProvider.SetHelpKeyword(this.startTimeTxt, resources.GetString("startTimeTxt.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.startTimeTxt, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("startTimeTxt.HelpNavigator"))));
            this.f1HelpProvider.SetHelpString(this.startTimeTxt, resources.GetString("startTimeTxt.HelpString"));
            this.startTimeTxt.Name = "startTimeTxt";
            this.f1HelpProvider.SetShowHelp(this.startTimeTxt, ((bool)(resources.GetObject("startTimeTxt.ShowHelp"))));
            this.startTimeTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // startTimeLbl
            // 
            resources.ApplyResources(this.startTimeLbl, "startTimeLbl");
            this.startTimeLbl.Name = "startTimeLbl";
            this.f1HelpProvider.SetShowHelp(this.startTimeLbl, ((bool)(resources.GetObject("startTimeLbl.ShowHelp"))));
            // 
            // toolStrip1
            // 
            this.f1HelpProvider.SetHelpKeyword(this.toolStrip1, resources.GetString("toolStrip1.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.toolStrip1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("toolStrip1.HelpNavigator"))));
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.getMessagesTSButton,
            this.abortTsButton,
            this.toolStripSeparator1,
            this.refreshTSButton,
            this.toolStripSeparator2,
            this.optionsTSButton,
            this.toolStripSeparator3,
            this.exportTSButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.f1HelpProvider.SetShowHelp(this.toolStrip1, ((bool)(resources.GetObject("toolStrip1.ShowHelp"))));
            // 
            // getMessagesTSButton
            // 
            resources.ApplyResources(this.getMessagesTSButton, "getMessagesTSButton");
            this.getMessagesTSButton.Name = "getMessagesTSButton";
            this.getMessagesTSButton.Click += new System.EventHandler(this.GetEventsBtn_Click);
            // 
            // abortTsButton
            // 
            this.abortTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.abortTsButton, "abortTsButton");
            this.abortTsButton.Name = "abortTsButton";
            this.abortTsButton.Click += new System.EventHandler(this.abortTsButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // refreshTSButton
            // 
            this.refreshTSButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.refreshTSButton, "refreshTSButton");
            this.refreshTSButton.Name = "refreshTSButton";
            this.refreshTSButton.Click += new System.EventHandler(this.GetEventsBtn_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // optionsTSButton
            // 
            this.optionsTSButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.optionsTSButton, "optionsTSButton");
            this.optionsTSButton.Name = "optionsTSButton";
            this.optionsTSButton.Click += new System.EventHandler(this.optionsTSButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // exportTSButton
            // 
            this.exportTSButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.exportTSButton, "exportTSButton");
            this.exportTSButton.Name = "exportTSButton";
            this.exportTSButton.Click += new System.EventHandler(this.exportTSButton_Click);
            // 
            // FiltersGroupBox
            // 
            resources.ApplyResources(this.FiltersGroupBox, "FiltersGroupBox");
            this.FiltersGroupBox.Controls.Add(this.severityCombo);
            this.FiltersGroupBox.Controls.Add(this.label1);
            this.FiltersGroupBox.Controls.Add(this.prgNameTxt);
            this.FiltersGroupBox.Controls.Add(this.prgFiltLbl);
            this.FiltersGroupBox.Controls.Add(this.messageTxt);
            this.FiltersGroupBox.Controls.Add(this.msgFiltLbl);
            this.FiltersGroupBox.Controls.Add(this.src1FilterTxt);
            this.FiltersGroupBox.Controls.Add(this.src1FilterLbl);
            this.FiltersGroupBox.Name = "FiltersGroupBox";
            this.f1HelpProvider.SetShowHelp(this.FiltersGroupBox, ((bool)(resources.GetObject("FiltersGroupBox.ShowHelp"))));
            this.FiltersGroupBox.TabStop = false;
            // 
            // severityCombo
            // 
            resources.ApplyResources(this.severityCombo, "severityCombo");
            this.f1HelpProvider.SetHelpKeyword(this.severityCombo, resources.GetString("severityCombo.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.severityCombo, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("severityCombo.HelpNavigator"))));
            this.severityCombo.Items.AddRange(new object[] {
            resources.GetString("severityCombo.Items"),
            resources.GetString("severityCombo.Items1"),
            resources.GetString("severityCombo.Items2"),
            resources.GetString("severityCombo.Items3"),
            resources.GetString("severityCombo.Items4")});
            this.severityCombo.Name = "severityCombo";
            this.f1HelpProvider.SetShowHelp(this.severityCombo, ((bool)(resources.GetObject("severityCombo.ShowHelp"))));
            this.severityCombo.SelectionChangeCommitted += new System.EventHandler(this.GetEventsBtn_Click);
            this.severityCombo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.f1HelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // prgNameTxt
            // 
            resources.ApplyResources(this.prgNameTxt, "prgNameTxt");
            this.f1HelpProvider.SetHelpKeyword(this.prgNameTxt, resources.GetString("prgNameTxt.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.prgNameTxt, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("prgNameTxt.HelpNavigator"))));
            this.prgNameTxt.Name = "prgNameTxt";
            this.f1HelpProvider.SetShowHelp(this.prgNameTxt, ((bool)(resources.GetObject("prgNameTxt.ShowHelp"))));
            this.prgNameTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // prgFiltLbl
            // 
            resources.ApplyResources(this.prgFiltLbl, "prgFiltLbl");
            this.prgFiltLbl.Name = "prgFiltLbl";
            this.f1HelpProvider.SetShowHelp(this.prgFiltLbl, ((bool)(resources.GetObject("prgFiltLbl.ShowHelp"))));
            // 
            // messageTxt
            // 
            resources.ApplyResources(this.messageTxt, "messageTxt");
            this.f1HelpProvider.SetHelpKeyword(this.messageTxt, resources.GetString("messageTxt.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.messageTxt, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("messageTxt.HelpNavigator"))));
            this.messageTxt.Name = "messageTxt";
            this.f1HelpProvider.SetShowHelp(this.messageTxt, ((bool)(resources.GetObject("messageTxt.ShowHelp"))));
            this.messageTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // msgFiltLbl
            // 
            resources.ApplyResources(this.msgFiltLbl, "msgFiltLbl");
            this.msgFiltLbl.Name = "msgFiltLbl";
            this.f1HelpProvider.SetShowHelp(this.msgFiltLbl, ((bool)(resources.GetObject("msgFiltLbl.ShowHelp"))));
            // 
            // src1FilterTxt
            // 
            resources.ApplyResources(this.src1FilterTxt, "src1FilterTxt");
            this.f1HelpProvider.SetHelpKeyword(this.src1FilterTxt, resources.GetString("src1FilterTxt.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.src1FilterTxt, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("src1FilterTxt.HelpNavigator"))));
            this.src1FilterTxt.Name = "src1FilterTxt";
            this.f1HelpProvider.SetShowHelp(this.src1FilterTxt, ((bool)(resources.GetObject("src1FilterTxt.ShowHelp"))));
            this.src1FilterTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MessageList_KeyDown);
            // 
            // src1FilterLbl
            // 
            resources.ApplyResources(this.src1FilterLbl, "src1FilterLbl");
            this.src1FilterLbl.Name = "src1FilterLbl";
            this.f1HelpProvider.SetShowHelp(this.src1FilterLbl, ((bool)(resources.GetObject("src1FilterLbl.ShowHelp"))));
            // 
            // autoUpdTimer
            // 
            this.autoUpdTimer.Interval = 600000;
            this.autoUpdTimer.Tick += new System.EventHandler(this.GetEventsBtn_Click);
            // 
            // msgListContextMenu
            // 
            this.msgListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.msgListItem_Copy,
            this.clearAllToolStripMenuItem});
            this.msgListContextMenu.Name = "msgListContextMenu";
            this.f1HelpProvider.SetShowHelp(this.msgListContextMenu, ((bool)(resources.GetObject("msgListContextMenu.ShowHelp"))));
            resources.ApplyResources(this.msgListContextMenu, "msgListContextMenu");
            this.msgListContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.msgListContextMenu_Opening);
            // 
            // msgListItem_Copy
            // 
            this.msgListItem_Copy.Name = "msgListItem_Copy";
            resources.ApplyResources(this.msgListItem_Copy, "msgListItem_Copy");
            this.msgListItem_Copy.Click += new System.EventHandler(this.msgListItem_Copy_Click);
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            resources.ApplyResources(this.clearAllToolStripMenuItem, "clearAllToolStripMenuItem");
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // f1HelpProvider
            // 
            resources.ApplyResources(this.f1HelpProvider, "f1HelpProvider");
            // 
            // MessageList
            // 
            resources.ApplyResources(this.MessageList, "MessageList");
            this.MessageList.CausesValidation = false;
            this.MessageList.ContextMenuStrip = this.msgListContextMenu;
            this.MessageList.FullRowSelect = true;
            this.MessageList.GridLines = true;
            this.f1HelpProvider.SetHelpKeyword(this.MessageList, resources.GetString("MessageList.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.MessageList, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("MessageList.HelpNavigator"))));
            this.MessageList.Name = "MessageList";
            this.MessageList.ShowColumnContextMenu = true;
            this.f1HelpProvider.SetShowHelp(this.MessageList, ((bool)(resources.GetObject("MessageList.ShowHelp"))));
            this.MessageList.ShowItemToolTips = true;
            this.MessageList.UseCompatibleStateImageBehavior = false;
            this.MessageList.View = System.Windows.Forms.View.Details;
            this.MessageList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.MessageList_ColumnClick);
            // 
            // colHeaderID
            // 
            this.colHeaderID.Name = "colHeaderID";
            this.colHeaderID.Tag = "ID";
            resources.ApplyResources(this.colHeaderID, "colHeaderID");
            this.colHeaderID.Visible = true;
            // 
            // colHeaderTime
            // 
            this.colHeaderTime.Name = "colHeaderTime";
            this.colHeaderTime.Tag = "Time";
            resources.ApplyResources(this.colHeaderTime, "colHeaderTime");
            this.colHeaderTime.Visible = true;
            // 
            // colHeaderProgram
            // 
            this.colHeaderProgram.Name = "colHeaderProgram";
            this.colHeaderProgram.Tag = "Program";
            resources.ApplyResources(this.colHeaderProgram, "colHeaderProgram");
            this.colHeaderProgram.Visible = false;
            // 
            // colHeaderMessage
            // 
            this.colHeaderMessage.Name = "colHeaderMessage";
            this.colHeaderMessage.Tag = "Message";
            resources.ApplyResources(this.colHeaderMessage, "colHeaderMessage");
            this.colHeaderMessage.Visible = true;
            // 
            // colHeaderPriority
            // 
            this.colHeaderPriority.Name = "colHeaderPriority";
            this.colHeaderPriority.Tag = "Priority";
            resources.ApplyResources(this.colHeaderPriority, "colHeaderPriority");
            this.colHeaderPriority.Visible = true;
            // 
            // colHeaderSeverity
            // 
            this.colHeaderSeverity.Name = "colHeaderSeverity";
            this.colHeaderSeverity.Tag = "Severity";
            resources.ApplyResources(this.colHeaderSeverity, "colHeaderSeverity");
            this.colHeaderSeverity.Visible = true;
            // 
            // colHeaderSource1
            // 
            this.colHeaderSource1.Name = "colHeaderSource1";
            this.colHeaderSource1.Tag = "Source1";
            resources.ApplyResources(this.colHeaderSource1, "colHeaderSource1");
            this.colHeaderSource1.Visible = false;
            // 
            // colHeaderSource2
            // 
            this.colHeaderSource2.Name = "colHeaderSource2";
            this.colHeaderSource2.Tag = "Source2";
            resources.ApplyResources(this.colHeaderSource2, "colHeaderSource2");
            this.colHeaderSource2.Visible = false;
            // 
            // colHeaderProcessID
            // 
            this.colHeaderProcessID.Name = "colHeaderProcessID";
            this.colHeaderProcessID.Tag = "colHeaderProcessID";
            resources.ApplyResources(this.colHeaderProcessID, "colHeaderProcessID");
            this.colHeaderProcessID.Visible = false;
            // 
            // colHeaderProcessOSUSer
            // 
            this.colHeaderProcessOSUSer.Name = "colHeaderProcessOSUSer";
            this.colHeaderProcessOSUSer.Tag = "ProcessOSUSer";
            resources.ApplyResources(this.colHeaderProcessOSUSer, "colHeaderProcessOSUSer");
            this.colHeaderProcessOSUSer.Visible = false;
            // 
            // colHeaderCategory
            // 
            this.colHeaderCategory.Name = "colHeaderCategory";
            this.colHeaderCategory.Tag = "Category";
            resources.ApplyResources(this.colHeaderCategory, "colHeaderCategory");
            this.colHeaderCategory.Visible = false;
            // 
            // colHeaderOriginHost
            // 
            this.colHeaderOriginHost.Name = "colHeaderOriginHost";
            this.colHeaderOriginHost.Tag = "OriginatingHost";
            resources.ApplyResources(this.colHeaderOriginHost, "colHeaderOriginHost");
            this.colHeaderOriginHost.Visible = false;
            // 
            // colHeaderOriginOSUser
            // 
            this.colHeaderOriginOSUser.Name = "colHeaderOriginOSUser";
            this.colHeaderOriginOSUser.Tag = "OriginOSUser";
            resources.ApplyResources(this.colHeaderOriginOSUser, "colHeaderOriginOSUser");
            this.colHeaderOriginOSUser.Visible = false;
            // 
            // colHeaderProcesHost
            // 
            this.colHeaderProcesHost.Name = "colHeaderProcesHost";
            this.colHeaderProcesHost.Tag = "ProcessHost";
            resources.ApplyResources(this.colHeaderProcesHost, "colHeaderProcesHost");
            this.colHeaderProcesHost.Visible = false;
            // 
            // colHeaderProcesPIUser
            // 
            this.colHeaderProcesPIUser.Name = "colHeaderProcesPIUser";
            this.colHeaderProcesPIUser.Tag = "ProcessPIUser";
            resources.ApplyResources(this.colHeaderProcesPIUser, "colHeaderProcesPIUser");
            this.colHeaderProcesPIUser.Visible = false;
            // 
            // colHeaderOriginatingPIUser
            // 
            this.colHeaderOriginatingPIUser.Name = "colHeaderOriginatingPIUser";
            this.colHeaderOriginatingPIUser.Tag = "OriginatingPIUser";
            resources.ApplyResources(this.colHeaderOriginatingPIUser, "colHeaderOriginatingPIUser");
            this.colHeaderOriginatingPIUser.Visible = false;
            this.MessageList.Columns.Add(this.colHeaderTime);
            this.MessageList.Columns.Add(this.colHeaderID);
            this.MessageList.Columns.Add(this.colHeaderSeverity);
            this.MessageList.Columns.Add(this.colHeaderMessage);
            this.MessageList.Columns.Add(this.colHeaderProgram);
            this.MessageList.Columns.Add(this.colHeaderPriority);
            this.MessageList.Columns.Add(this.colHeaderSource1);
            this.MessageList.Columns.Add(this.colHeaderSource2);
            this.MessageList.Columns.Add(this.colHeaderProcessID);
            this.MessageList.Columns.Add(this.colHeaderCategory);
            this.MessageList.Columns.Add(this.colHeaderProcesHost);
            this.MessageList.Columns.Add(this.colHeaderProcessOSUSer);
            this.MessageList.Columns.Add(this.colHeaderProcesPIUser);
            this.MessageList.Columns.Add(this.colHeaderOriginHost);
            this.MessageList.Columns.Add(this.colHeaderOriginOSUser);
            this.MessageList.Columns.Add(this.colHeaderOriginatingPIUser);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyErrorStringToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // copyErrorStringToolStripMenuItem
            // 
            this.copyErrorStringToolStripMenuItem.Name = "copyErrorStringToolStripMenuItem";
            resources.ApplyResources(this.copyErrorStringToolStripMenuItem, "copyErrorStringToolStripMenuItem");
            this.copyErrorStringToolStripMenuItem.Click += new System.EventHandler(this.copyErrorStringToolStripMenuItem_Click);
            // 
            // MsgLogViewer
            // 
            this.Controls.Add(this.FiltersGroupBox);
            this.Controls.Add(this.MessageList);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.timeGroupBox);
            this.Controls.Add(this.statusStrip1);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "MsgLogViewer";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            resources.ApplyResources(this, "$this");
            this.Tag = "messagelog";
            this.Load += new System.EventHandler(this.MsgLogViewer_Load);
            this.Resize += new System.EventHandler(this.MsgLogViewer_Resize);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.timeGroupBox.ResumeLayout(false);
            this.timeGroupBox.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.FiltersGroupBox.ResumeLayout(false);
            this.FiltersGroupBox.PerformLayout();
            this.msgListContextMenu.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Framework Methods

    }
}
