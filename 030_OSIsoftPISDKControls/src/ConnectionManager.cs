/*
 * Hosts a server list in the left panel of a split container and a server properties panel in the
 * right, with a status strip below. Status changes raised by the list go through
 * piServersList1_statusChangedEvent, which updates the status label and points the properties
 * panel at a server or collective member. ConnMgr_Load gets the PISDK Servers collection, listens
 * for a new default server and restores the saved splitter width. Dispose releases that collection
 * and saves the splitter width back to settings. Assigning a collective to SingleCollectiveMode
 * switches both panels to that collective's members, and runs the load step at once if it has not
 * run yet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Connection Manager contol
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001")]
    public sealed partial class ConnectionManager : UserControl, SrvListStatusChanged, IMenuItemProvider
    {
        /// <summary>
        /// PISDK Servers collection, created on first load; Dispose releases it as a COM object and
        /// sets it to null.
        /// </summary>
        PISDK.Servers srvs;

        /// <summary>
        /// The same object as srvs, cast to its event interface; non-null means the new-default
        /// handler is attached, so ConnMgr_Load never attaches it twice.
        /// </summary>
        private PISDK._DServersEvents_Event sEvents;
        /// <summary>
        /// Prefix shown before the default server's name; ConnMgr_Load replaces it with resource
        /// text.
        /// </summary>
        private String defServertText = "Default Server: ";
        /// <summary>
        /// Set to true only in the SingleCollectiveMode setter; assigning null there later leaves
        /// it true.
        /// </summary>
        private bool singleCollectiveMode = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private PIServersList piServersList1;
        private System.Windows.Forms.ToolStripStatusLabel serverStatusStr;
        private ServerProperties serverProperties1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ContextMenuStrip ExtraCloneMenu;
        private System.Windows.Forms.ToolStripMenuItem aliasesToolStripMenuItem;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionManager()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Return the Version of this assembly
        /// </summary>
        public Version AssemblyVersion
        {
            get
            {
                // Reports the version of the assembly that contains this control, not that of the
                // host application.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Show/Hide Server properties pop-up, on single click on the list, for the selected server.
        /// </summary>
        [DefaultValue(false), Description(@"Show Properties Form for the selected server")]
        public bool AllowSrvPropertiesPopUp
        {
            get
            {
                // Stored only in the inner list; this control keeps no copy.
                return this.piServersList1.AllowSrvPropertiesPopUp;
            }
            set
            {
                this.piServersList1.AllowSrvPropertiesPopUp = value;
            }
        }


        /// <summary>
        /// Provide a ToolStripMenuItem with PIServersList menus for the Types available
        /// </summary>
        /// <returns>A ToolStripMenuItem with PIServersList menus as sub-items</returns>
        /// <remarks>Adds the Aliases... item to the menu</remarks>
        public ToolStripMenuItem GetMenuItems()
        {
            ToolStripMenuItem     oMenuItem;
   
            // The list's own menu comes first, then a separator, then the Aliases entry, so
            // Aliases is always the last item.
            oMenuItem = this.piServersList1.GetMenuItems();
            oMenuItem.DropDownItems.Add(new ToolStripSeparator());
            // Item 0 of ExtraCloneMenu is aliasesToolStripMenuItem, as set up in
            // InitializeComponent; the clone is bound to the same handler, so the external menu
            // opens the same dialog.
            oMenuItem.DropDownItems.Add(PIServersList.CloneMenu((ToolStripMenuItem)this.ExtraCloneMenu.Items[0], 
                                                                      new EventHandler(this.aliasesToolStripMenuItem_Click)));
            return oMenuItem;

        }
        /// <summary>
        /// Event handler for the "Aliases..." item
        /// </summary>
        private void aliasesToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            AliasesMaintenance oAliasesMgr = new AliasesMaintenance();

            // The aliases dialog takes its read-only mode from this control, and this control
            // takes it from the list.
            oAliasesMgr.ReadOnly = this.ReadOnly;
             oAliasesMgr.ShowDialog(this);

        }

        /// <summary>
        /// Determine if the control is ReadOnly  (Only enabled menu items are "Properties" and "Refresh")
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.piServersList1.ReadOnly;
            }
            set
            {
                this.piServersList1.ReadOnly = value;
            }
        }



        /// <summary>
        /// Gets or sets the currently selected server/s.  Null if none are selected)
        /// </summary>
        [Description("Get the currently selected servers or null if none selected"), DefaultValue(null)]
        public PISDK.Server[] SelectedServers
        {
            get
            {
                PISDK.Server[] selSrv;
                // Both accessors throw once the control is disposed.
                if (this.IsDisposed) throw new ObjectDisposedException(this.Name);
                selSrv = this.piServersList1.SelectedServers;
 
                return selSrv;
            }
            set
            {
                if (this.IsDisposed) throw new ObjectDisposedException(this.Name);
                // Null, or an array holding just one null, leaves the current selection as it is.
                // An array such as two servers with one null passes straight through to the list.
                if (value == null) return;
                if (value.Length == 1 && value[0] == null)
                {
                    return; // Nothing to select
                }
                this.piServersList1.SelectedServers = value;
                
            }
        }

        /// <summary>
        /// Menu items that can be selected programmatically
        /// </summary>
        public enum MenuItemType
        {
            Connect,
            ConnectAs,
            Disconnect,
            AddServer,
            RemoveServer,
            Refresh
        }
        /// <summary>
        /// Selects a Menu item
        /// </summary>
        /// <param name="selectedItem"></param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        public void MenuItemSelect(MenuItemType selectedItem)
        {
            // Each value calls the matching click handler on the list, with this control as
            // sender, as if the user had picked that menu item; values outside the enum do
            // nothing.
            switch (selectedItem)
            {
                case MenuItemType.AddServer:
                    this.piServersList1.mnuItemAdd_Click(this, new EventArgs());
                    break;
                case MenuItemType.RemoveServer:
                    this.piServersList1.mnuItemRemove_Click(this, new EventArgs());
                    break;
                case MenuItemType.Refresh:
                    this.piServersList1.mnuItemRefresh_Click(this, new EventArgs());
                    break;
                case MenuItemType.Connect:
                    this.piServersList1.mnuItemConnect_Click(this, new EventArgs());
                    break;
                case MenuItemType.Disconnect:
                    this.piServersList1.mnuItemDisconnect_Click(this, new EventArgs());
                    break;
                case MenuItemType.ConnectAs:
                    this.piServersList1.mnuItemConnectAs_Click(this, new EventArgs());
                    break;
           }
         }

        /// <summary>
        /// Sets the control in Single Collective mode, where all its members are listed in the serverslist.
        /// </summary>
        internal PISDK.Server SingleCollectiveMode
        {
            get
            {
                return this.piServersList1.ThisCollectiveOnly;
            }
            set
            {
                // The list gets the collective first; the properties panel then shows members only
                // when value is non-null.
                this.piServersList1.ThisCollectiveOnly = value;
                this.piServersList1.myContainer = this;
                this.serverProperties1.ShowMembersOnly = !(value == null);
                this.serverProperties1.PIServer = value;

                // If this is set before the Load event has fired, sEvents is still null, so the
                // load step runs here. When Load later fires, its guards skip creating and hooking
                // srvs again and only reset the text and splitter.
                if (value != null)
                {
                    this.singleCollectiveMode = true;
                    if (sEvents == null)
                        this.ConnMgr_Load(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// The status label is set from an explicit status string if present, else from connection
        /// state when a server is selected and not removed. The properties panel then follows the
        /// list's current selection after a removal, the event's server in normal mode, or the
        /// member name in collective mode.
        /// </summary>
        private void piServersList1_statusChangedEvent(object sender, NodeStatusChangedEventArgs e)
        {
            string strPropt = "";

            if (!String.IsNullOrEmpty(e.StatusString))
            {
                this.serverStatusStr.Text = e.StatusString;
                 // A tooltip is built only for connected servers; strPropt is filled by ref but
                 // not used here.
                 if (e.Connected)
                     this.serverStatusStr.ToolTipText = PIServersList.getServerCxnStatusStr(e.PIServer, true, ref strPropt);
                else
                    this.serverStatusStr.ToolTipText = "";
            }
            else if (e.Selected && !e.Removed)
            {
                // The connected text includes the server name and the current user; the
                // disconnected text only the name.
                string strStatus = (e.PIServer.Connected) ?
                  string.Format(CultureInfo.CurrentCulture, Resources.STD_CXN_TEXT3, e.PIServer.Name, e.PIServer.CurrentUser) :
                  string.Format(CultureInfo.CurrentCulture, Resources.SRV_DISCON_TEXT, e.PIServer.Name);

                this.serverStatusStr.Text = strStatus;

                if (this.SingleCollectiveMode != null)
                {
                    // Property Page is now pointing to a collective member to modify.
                    this.serverProperties1.CollectiveMemberName = e.ServerName;
                }
            }

            if (e.Removed)
                this.serverProperties1.PIServer = this.piServersList1.SelectedServer;
            else if (!this.singleCollectiveMode)
                this.serverProperties1.PIServer = e.PIServer;
            else if (e.Selected)
            {
                // Property Page is now pointing to a collective member to modify.
                this.serverProperties1.CollectiveMemberName = e.ServerName;
            }

        }

        private void piServersList1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Pressing Enter on the list with a server selected opens a modal properties dialog
            // for it.
            if (e.KeyCode == Keys.Return && this.piServersList1.SelectedServer != null)
            {
                ServerPropertiesDlg frmProps = new ServerPropertiesDlg();

                if ((this.piServersList1.SelectedServer) != null)
                    frmProps.PIServer = (PISDK.Server)this.piServersList1.SelectedServer;
                else
                    frmProps.PIServer = this.srvs.DefaultServer;

                frmProps.StartPosition = FormStartPosition.CenterParent;
                frmProps.ShowDialog(this);
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                frmProps.Dispose();

            }
        }
        /// <summary>
        /// Shows the default server in the status bar and listens for a new default; the split
        /// takes the list width saved when the control was last disposed.
        /// </summary>
        private void ConnMgr_Load(object sender, EventArgs e)
        {
            // Any exception is swallowed, so a failing SDK call or settings read leaves the
            // remaining steps undone without an error shown.
            try
            {
                if (this.srvs == null)
                    this.srvs = new PISDK.PISDKClass().Servers;
                if (this.sEvents == null)
                {
                    this.sEvents = (PISDK._DServersEvents_Event)this.srvs;
                    // The handler re-reads the default server name each time the event fires.
                    this.sEvents.add_OnNewDefault(new PISDK._DServersEvents_OnNewDefaultEventHandler(this.srvsEvents_OnNewDefault));
                }
                this.defServertText = Resources.DEF_SRV_TEXT1;
                this.serverStatusStr.Text = this.defServertText + this.srvs.DefaultServer.Name;
                // Restores the width that Dispose saved.
                this.splitContainer1.SplitterDistance = Settings.Default.CxnMgr_SrvListW;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The Server argument is ignored; the name is read again from the collection's
        /// DefaultServer.
        /// </summary>
        private void srvsEvents_OnNewDefault(PISDK.Server Server)
        {
            this.serverStatusStr.Text = defServertText + this.srvs.DefaultServer.Name;
        }

        /// <summary>
        /// Takes the list out of docking and places it at the top-left, at least 120 wide and
        /// reaching down to the status strip. Anchoring it on all four sides lets it stretch with
        /// the control.
        /// </summary>
        internal void SetFixedListWidth(int baseWidth)
        {

            this.piServersList1.Dock = DockStyle.None;
            this.piServersList1.MinimumSize = new System.Drawing.Size(120, this.piServersList1.MinimumSize.Height);
            this.piServersList1.Left = this.piServersList1.Top = 0;
            this.piServersList1.Height = this.statusStrip1.Top;
            this.piServersList1.Width = baseWidth;
            (this.piServersList1).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }
     
 
        /// <summary>
        /// Carries out OnNodeSelected operations, if needed.
        /// </summary>
        /// <param name="srvr">Server Name</param>
        /// <param name="isSelected">Select or Deselect</param>
        public void fireNodeSelected(Object srvr, bool isSelected)
        {
            // Exceptions are swallowed, for example a failed cast when srvr is neither a string
            // nor a Server in collective mode.
            try
            {
                // Order matters: a string is always a member name; in collective mode a Server
                // maps to its name; otherwise the whole Server goes to the panel.
                if (srvr  is String)
                {
                    this.serverProperties1.CollectiveMemberName = (String) srvr;
                }
                else if (this.singleCollectiveMode)
                {
                    this.serverProperties1.CollectiveMemberName = ((PISDK.Server)srvr).Name;
                }
                else if (srvr is PISDK.Server)
                {
                    this.serverProperties1.PIServer = (PISDK.Server) srvr;
                }
            }
            catch (Exception )
            {

            }
        }

        /// <summary>
        /// Carries server removal from list
        /// </summary>
        /// <param name="servName">Server name</param>
        public void OnServerRemove(String servName)
        {

        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The COM reference is released only on an explicit dispose.
            if (disposing && (this.srvs != null))
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.srvs)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.srvs);
                this.srvs = null;
            }

            // The splitter width is saved whatever the value of disposing, and ConnMgr_Load reads
            // it back next time.
            Settings.Default.CxnMgr_SrvListW = this.splitContainer1.SplitterDistance;
            Settings.Default.Save();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the list sits in the fixed Panel1 and the properties panel in Panel2,
        /// both read-only at first. The list's status and key events are wired to this control, and
        /// Load runs ConnMgr_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionManager));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.piServersList1 = new PIServersList();
            this.serverProperties1 = new ServerProperties();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.serverStatusStr = new System.Windows.Forms.ToolStripStatusLabel();
            this.ExtraCloneMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.aliasesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.ExtraCloneMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.piServersList1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.serverProperties1);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.TabStop = false;
            // 
            // piServersList1
            // 
            resources.ApplyResources(this.piServersList1, "piServersList1");
            this.piServersList1.MinimumSize = new System.Drawing.Size(100, 100);
            this.piServersList1.Name = "piServersList1";
            this.piServersList1.ReadOnly = true;
            this.piServersList1.SelectedServerName = Resources.String1;
            this.piServersList1.SelectedServerNames = new string[0];
            this.piServersList1.SelectedServers = new PISDK.Server[0];
            this.piServersList1.ShowCheckBoxes = true;
            this.piServersList1.ShowColumnHeaders = false;
            this.piServersList1.ShowIcons = false;
            this.piServersList1.ShowToolTips = true;
            this.piServersList1.statusChangedEvent += new NodeStatusChangedEvent(this.piServersList1_statusChangedEvent);
            this.piServersList1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.piServersList1_KeyDown);
            // 
            // serverProperties1
            // 
            this.serverProperties1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.serverProperties1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.serverProperties1, "serverProperties1");
            this.serverProperties1.MinimumSize = new System.Drawing.Size(300, 150);
            this.serverProperties1.Name = "serverProperties1";
            this.serverProperties1.PIServer = null;
            this.serverProperties1.ReadOnly = true;
            this.serverProperties1.ShowMembersOnly = false;
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverStatusStr});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Stretch = false;
            // 
            // serverStatusStr
            // 
            this.serverStatusStr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.serverStatusStr.Name = "serverStatusStr";
            this.serverStatusStr.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.serverStatusStr, "serverStatusStr");
            // 
            // ExtraCloneMenu
            // 
            this.ExtraCloneMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aliasesToolStripMenuItem});
            this.ExtraCloneMenu.Name = "ExtraCtxMnuCloneMenu";
            resources.ApplyResources(this.ExtraCloneMenu, "ExtraCloneMenu");
            // 
            // aliasesToolStripMenuItem
            // 
            this.aliasesToolStripMenuItem.Name = "aliasesToolStripMenuItem";
            resources.ApplyResources(this.aliasesToolStripMenuItem, "aliasesToolStripMenuItem");
            this.aliasesToolStripMenuItem.Click += new System.EventHandler(this.aliasesToolStripMenuItem_Click);
            // 
            // ConnectionManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.MinimumSize = new System.Drawing.Size(160, 130);
            this.Name = "ConnectionManager";
            this.Load += new System.EventHandler(this.ConnMgr_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ExtraCloneMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


    }

}
