using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    partial class frmAFExplorer
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the window. The plug-ins (AFExplorerPlugIn.Initialize) find its parts by name: menuStrip1,
        /// toolStrip, statusStrip (item 0 the status text, "statusID"), splitContainer1 (Panel1: the browser
        /// spine; Panel2: splitContainer2), splitContainer2 (Panel1: the viewer with headerViewer and
        /// errorLabel; Panel2: the palette's DragPanel). The standard menus carry the MergeIndex values the
        /// plug-ins merge into (AFNavigatorPlugIn.MenuMergeIndex*); View holds the Palette submenu (315).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.menuFile = new ToolStripMenuItem();
            this.menuItemDatabase = new ToolStripMenuItem();
            this.menuItemPISystems = new ToolStripMenuItem();
            this.menuItemFileSeparator = new ToolStripSeparator();
            this.menuItemCheckIn = new ToolStripMenuItem();
            this.menuItemUndoCheckOut = new ToolStripMenuItem();
            this.menuItemRefresh = new ToolStripMenuItem();
            this.menuItemExitSeparator = new ToolStripSeparator();
            this.menuItemExit = new ToolStripMenuItem();
            this.menuView = new ToolStripMenuItem();
            this.menuItemPalette = new ToolStripMenuItem();
            this.menuItemShowPalette = new ToolStripMenuItem();
            this.menuItemNavigationPaneOptions = new ToolStripMenuItem();
            this.menuGo = new ToolStripMenuItem();
            this.menuItemBack = new ToolStripMenuItem();
            this.menuItemForward = new ToolStripMenuItem();
            this.menuItemGoSeparator = new ToolStripSeparator();
            this.menuTools = new ToolStripMenuItem();
            this.menuItemAuditTrail = new ToolStripMenuItem();
            this.menuHelp = new ToolStripMenuItem();
            this.menuItemAbout = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.btnBack = new ToolStripButton();
            this.btnForward = new ToolStripButton();
            this.btnDatabase = new ToolStripButton();
            this.btnSeparator1 = new ToolStripSeparator();
            this.btnRefresh = new ToolStripButton();
            this.btnCheckIn = new ToolStripButton();
            this.btnUndoCheckOut = new ToolStripButton();
            this.btnSeparator2 = new ToolStripSeparator();
            this.statusStrip = new StatusStrip();
            this.statusText = new ToolStripStatusLabel();
            this.statusID = new ToolStripStatusLabel();
            this.splitContainer1 = new SplitContainer();
            this.browserSpine = new BrowserSpine();
            this.splitContainer2 = new SplitContainer();
            this.headerViewer = new HeaderStrip();
            this.headerViewerLabel = new ToolStripLabel();
            this.errorLabel = new Label();
            this.dragPanel = new DragPanel();
            this.menuStrip1.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Dock = DockStyle.Top;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuFile, this.menuView, this.menuGo, this.menuTools, this.menuHelp });
            this.menuFile.Name = "menuFile";
            this.menuFile.Text = "&File";
            this.menuFile.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexFile;
            this.menuFile.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemDatabase, this.menuItemPISystems, this.menuItemFileSeparator,
                this.menuItemCheckIn, this.menuItemUndoCheckOut, this.menuItemRefresh, this.menuItemExitSeparator, this.menuItemExit });
            this.menuItemDatabase.Name = "menuItemDatabase";
            this.menuItemDatabase.Text = "&Database...";
            this.menuItemDatabase.MergeIndex = 110;
            this.menuItemDatabase.Click += new System.EventHandler(this.menuItemDatabase_Click);
            this.menuItemPISystems.Name = "menuItemPISystems";
            this.menuItemPISystems.Text = "&Connections...";
            this.menuItemPISystems.MergeIndex = 120;
            this.menuItemPISystems.Click += new System.EventHandler(this.menuItemPISystems_Click);
            this.menuItemFileSeparator.MergeIndex = 130;
            this.menuItemCheckIn.Name = "menuItemCheckIn";
            this.menuItemCheckIn.Text = "Check &In...";
            this.menuItemCheckIn.ShortcutKeys = Keys.Control | Keys.S;
            this.menuItemCheckIn.MergeIndex = 160;
            this.menuItemCheckIn.Click += new System.EventHandler(this.menuItemCheckIn_Click);
            this.menuItemUndoCheckOut.Name = "menuItemUndoCheckOut";
            this.menuItemUndoCheckOut.Text = "&Undo Check Out...";
            this.menuItemUndoCheckOut.MergeIndex = 160;
            this.menuItemUndoCheckOut.Click += new System.EventHandler(this.menuItemUndoCheckOut_Click);
            this.menuItemRefresh.Name = "menuItemRefresh";
            this.menuItemRefresh.Text = "&Refresh";
            this.menuItemRefresh.ShortcutKeys = Keys.F5;
            this.menuItemRefresh.MergeIndex = 170;
            this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
            this.menuItemExitSeparator.MergeIndex = 190;
            this.menuItemExit.Name = "menuItemExit";
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.MergeIndex = 199;
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            this.menuView.Name = "menuView";
            this.menuView.Text = "&View";
            this.menuView.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexView;
            this.menuView.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemShowPalette, this.menuItemPalette, this.menuItemNavigationPaneOptions });
            this.menuItemShowPalette.Name = "menuItemShowPalette";
            this.menuItemShowPalette.Text = "&Show Palette";
            this.menuItemShowPalette.MergeIndex = 310;
            this.menuItemShowPalette.Click += new System.EventHandler(this.menuItemShowPalette_Click);
            this.menuItemPalette.Name = "menuItemPalette";
            this.menuItemPalette.Text = "&Palette";
            this.menuItemPalette.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexViewPalette;
            this.menuItemNavigationPaneOptions.Name = "menuItemNavigationPaneOptions";
            this.menuItemNavigationPaneOptions.Text = "&Navigation Pane Options...";
            this.menuItemNavigationPaneOptions.MergeIndex = 320;
            this.menuItemNavigationPaneOptions.Click += new System.EventHandler(this.menuItemNavigationPaneOptions_Click);
            this.menuGo.Name = "menuGo";
            this.menuGo.Text = "&Go";
            this.menuGo.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexGo;
            this.menuGo.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemBack, this.menuItemForward, this.menuItemGoSeparator });
            this.menuItemBack.Name = "menuItemBack";
            this.menuItemBack.Text = "&Back";
            this.menuItemBack.ShortcutKeys = Keys.Alt | Keys.Left;
            this.menuItemBack.MergeIndex = 10;
            this.menuItemBack.Click += new System.EventHandler(this.btnBack_Click);
            this.menuItemForward.Name = "menuItemForward";
            this.menuItemForward.Text = "&Forward";
            this.menuItemForward.ShortcutKeys = Keys.Alt | Keys.Right;
            this.menuItemForward.MergeIndex = 20;
            this.menuItemForward.Click += new System.EventHandler(this.btnForward_Click);
            this.menuItemGoSeparator.MergeIndex = 30;
            this.menuTools.Name = "menuTools";
            this.menuTools.Text = "&Tools";
            this.menuTools.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexTools;
            this.menuTools.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemAuditTrail });
            this.menuItemAuditTrail.Name = "menuItemAuditTrail";
            this.menuItemAuditTrail.Text = "&Audit Trail...";
            this.menuItemAuditTrail.ToolTipText = Properties.Resources.TT_AuditTrailAdmin;
            this.menuItemAuditTrail.MergeIndex = 510;
            this.menuItemAuditTrail.Click += new System.EventHandler(this.menuItemAuditTrail_Click);
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Text = "&Help";
            this.menuHelp.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexHelp;
            this.menuHelp.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemAbout });
            this.menuItemAbout.Name = "menuItemAbout";
            this.menuItemAbout.Text = Properties.Resources.MENU_About;
            this.menuItemAbout.MergeIndex = 990;
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            //
            // toolStrip
            //
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Dock = DockStyle.Top;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnBack, this.btnForward, this.btnSeparator1, this.btnDatabase,
                this.btnRefresh, this.btnCheckIn, this.btnUndoCheckOut, this.btnSeparator2 });
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = "Back";
            this.btnBack.Image = Properties.Resources.back;
            this.btnBack.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.btnBack.MergeIndex = 10;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.btnForward.Name = "btnForward";
            this.btnForward.Text = "Forward";
            this.btnForward.Image = Properties.Resources.forward;
            this.btnForward.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnForward.MergeIndex = 20;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            this.btnSeparator1.MergeIndex = 30;
            this.btnDatabase.Name = "btnDatabase";
            this.btnDatabase.Text = "Database";
            this.btnDatabase.Image = Properties.Resources.database;
            this.btnDatabase.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.btnDatabase.MergeIndex = 40;
            this.btnDatabase.Click += new System.EventHandler(this.menuItemDatabase_Click);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Image = Properties.Resources.refresh;
            this.btnRefresh.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.btnRefresh.MergeIndex = 50;
            this.btnRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
            this.btnCheckIn.Name = "btnCheckIn";
            this.btnCheckIn.Text = "Check In";
            this.btnCheckIn.Image = Properties.Resources.commit;
            this.btnCheckIn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.btnCheckIn.MergeIndex = 60;
            this.btnCheckIn.Click += new System.EventHandler(this.menuItemCheckIn_Click);
            this.btnUndoCheckOut.Name = "btnUndoCheckOut";
            this.btnUndoCheckOut.Text = "Undo Check Out";
            this.btnUndoCheckOut.Image = Properties.Resources.uncommit;
            this.btnUndoCheckOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnUndoCheckOut.MergeIndex = 70;
            this.btnUndoCheckOut.Click += new System.EventHandler(this.menuItemUndoCheckOut_Click);
            this.btnSeparator2.MergeIndex = 80;
            //
            // statusStrip
            //
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Dock = DockStyle.Bottom;
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusText, this.statusID });
            this.statusText.Name = "statusText";
            this.statusText.Spring = true;
            this.statusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.statusID.Name = "statusID";
            //
            // splitContainer1: the browser spine | the viewer and palette
            //
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Panel1.Controls.Add(this.browserSpine);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.browserSpine.Name = "browserSpine";
            this.browserSpine.Dock = DockStyle.Fill;
            //
            // splitContainer2: the viewer | the palette
            //
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.FixedPanel = FixedPanel.Panel2;
            this.splitContainer2.Panel1.Controls.Add(this.errorLabel);
            this.splitContainer2.Panel1.Controls.Add(this.headerViewer);
            this.splitContainer2.Panel2.Controls.Add(this.dragPanel);
            this.headerViewer.Name = "headerViewer";
            this.headerViewer.HeaderStyle = AreaHeaderStyle.Large;
            this.headerViewer.Items.AddRange(new ToolStripItem[] { this.headerViewerLabel });
            this.headerViewerLabel.Name = "headerViewerLabel";
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Dock = DockStyle.Top;
            this.errorLabel.ForeColor = System.Drawing.Color.Red;
            this.errorLabel.Visible = false;
            this.dragPanel.Name = "dragPanel";
            this.dragPanel.Dock = DockStyle.Fill;
            //
            // frmAFExplorer
            //
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 720);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmAFExplorer";
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuItemDatabase;
        private ToolStripMenuItem menuItemPISystems;
        private ToolStripSeparator menuItemFileSeparator;
        private ToolStripMenuItem menuItemCheckIn;
        private ToolStripMenuItem menuItemUndoCheckOut;
        private ToolStripMenuItem menuItemRefresh;
        private ToolStripSeparator menuItemExitSeparator;
        private ToolStripMenuItem menuItemExit;
        private ToolStripMenuItem menuView;
        private ToolStripMenuItem menuItemPalette;
        private ToolStripMenuItem menuItemShowPalette;
        private ToolStripMenuItem menuItemNavigationPaneOptions;
        private ToolStripMenuItem menuGo;
        private ToolStripMenuItem menuItemBack;
        private ToolStripMenuItem menuItemForward;
        private ToolStripSeparator menuItemGoSeparator;
        private ToolStripMenuItem menuTools;
        private ToolStripMenuItem menuItemAuditTrail;
        private ToolStripMenuItem menuHelp;
        private ToolStripMenuItem menuItemAbout;
        private ToolStrip toolStrip;
        private ToolStripButton btnBack;
        private ToolStripButton btnForward;
        private ToolStripButton btnDatabase;
        private ToolStripSeparator btnSeparator1;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnCheckIn;
        private ToolStripButton btnUndoCheckOut;
        private ToolStripSeparator btnSeparator2;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusText;
        private ToolStripStatusLabel statusID;
        private SplitContainer splitContainer1;
        private BrowserSpine browserSpine;
        private SplitContainer splitContainer2;
        private HeaderStrip headerViewer;
        private ToolStripLabel headerViewerLabel;
        private Label errorLabel;
        private DragPanel dragPanel;
    }
}
