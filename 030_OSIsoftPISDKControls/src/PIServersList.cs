/*
 * A Windows Forms user control that shows the servers of a PI SDK Servers collection in a ListView
 * and lets the user select, check, connect, disconnect, add, remove and set the default server,
 * marking connected servers with a bold font, a shifted icon and a tooltip. User input arrives
 * through the ListView handlers, which turn an item name into a server via getServerForItem and
 * connectToServer. Results go out either to an attached container (myContainer.fireNodeSelected)
 * or through statusChangedEvent via fireStatusChanged. Server events (open, close, add, remove,
 * new default) feed back into the same items. The flags isLoading, cancelNextSelect and
 * cancelNextCheck are shared by all handlers to skip work while the control itself changes
 * selection or check state. Loading is lazy: getCurrentServers and setSelectedServers call
 * PIServersList_Load while isLoading is still set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Net;

using OSIsoft.PISDKControls.CxnManager;
using OSIsoft.PISDKControls.Properties;

using PISDKRegistry;
using PISDKCommon;
using PISDK;

namespace OSIsoft.PISDKControls
{
    internal partial class PIServersList : UserControl, OSIsoft.PISDKControls.IMenuItemProvider
    {
        /// <summary>
        /// Designer-created parts: the ListView, its image list, the right-click menu with its
        /// entries and the strip menu used as the template for GetMenuItems.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ListViewWithColumnContextMenu serversList;
        private System.Windows.Forms.ImageList smallImages;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuItemConnect;
        private System.Windows.Forms.ToolStripMenuItem mnuItemConnectAs;
        private System.Windows.Forms.ToolStripMenuItem mnuItemDisconnect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem mnuItemRemove;
        private System.Windows.Forms.ToolStripMenuItem mnuItemRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuItemSwitchMember;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cxnToMember1;
        private System.Windows.Forms.ToolStripMenuItem MemberMnuItemConnect;
        private System.Windows.Forms.ToolStripMenuItem MemberMnuItemDisConnect;
        /// <summary>
        /// Column headers for the report view; PIServer is the only column present until
        /// ShowColumnHeaders adds the rest, and updateColumnData reads their Name to choose what to
        /// show.
        /// </summary>
        private ColumnHeaderEx PIServer;
        private ColumnHeaderEx IPAddress;
        private ColumnHeaderEx Version;
        private ColumnHeaderEx OSVersion;
        private ColumnHeaderEx User;
        private ColumnHeaderEx Since;
        private ColumnHeaderEx Description;
        private System.Windows.Forms.ToolStripMenuItem mnuItemSetDefault;
        private System.Windows.Forms.MenuStrip pickListMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem cnxsTSMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsTSMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem mnuItemMemberSetup;
        private System.Windows.Forms.HelpProvider f1HelpProvider;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;

        /// <summary>
        /// This event is fired when a status of a node changes, ie. Selected, Connected and such
        /// </summary>
        [Description("This event is fired when a status of a node changes, ie. Selected, Connected and such")]
        public event NodeStatusChangedEvent statusChangedEvent;

        /// <summary>
        /// When true, adding, removing and administering servers is blocked: GetMenuItems hides and
        /// disables those items, and the Add, Remove and Delete key paths check this flag.
        /// </summary>
        private bool readOnly = true;
        private bool connectOnSelect = false;
        private bool expandCollectives = false;
        private bool showDefaultServer = false;
        private bool showSrvPropertiesDlg = false;

        /// <summary>
        /// Text and key of the extra item that ShowDefaultServer inserts at the top; code compares
        /// item names against it to route that entry to the real default server.
        /// </summary>
        private string defServertText = "Default Server";
        /// <summary>
        /// Name of the SDK default server, set by srvsEvents_OnNewDefault; getSelectedServers and
        /// the open/close handlers compare item names against it.
        /// </summary>
        private string defServerName;
        private string cxnPreference = "ANY";
        /// <summary>
        /// True until the list has been loaded and again for the whole of sortSrvList; ItemChecked
        /// and ItemSelectionChanged return at once while it is set, and getCurrentServers and
        /// setSelectedServers trigger a load while it is set.
        /// </summary>
        private Boolean isLoading = true;
        /// <summary>
        /// Raised only around the load call inside setSelectedServers.
        /// </summary>
        private Boolean isPreLoad = false;
        /// <summary>
        /// Guards Dispose so that column widths are saved to settings once, even if Dispose runs
        /// more than once.
        /// </summary>
        private bool _isDisposed = false;
        private bool srvSortChanged = true;
        /// <summary>
        /// Set by a right-button mouse down in single-select mode so the selection that follows
        /// does not confirm and close the owning drop-down; VisibleChanged and ItemSelectionChanged
        /// clear it.
        /// </summary>
        private bool selectedByRClick = false;
        private int itemHeight;
        private int baseHeight;
        private PISDK.PISDKClass piSDK;
        /// <summary>
        /// Snapshot of the selection taken when the list becomes visible; updateSrvListOnClose
        /// compares it against the current selection and restores it on cancel.
        /// </summary>
        private ListViewItem[] currentSelItems;
        /// <summary>
        /// Sort mode and direction start at None, so sortSrvList leaves item order alone until a
        /// caller sets one of them.
        /// </summary>
        private PIServerPickList.SrvSortMode srvSortMode = PIServerPickList.SrvSortMode.None;
        private PIServerPickList.SrvSortDirection srvSortDir = PIServerPickList.SrvSortDirection.None;
        /// <summary>
        /// Key under which the column context-menu state is loaded; it starts as the control's Name
        /// and can be replaced through SettingsName.
        /// </summary>
        private string settingsName = "";
        /// <summary>
        /// Remove menu text that MultiSelect restores when switched back to single selection.
        /// </summary>
        private string initialRemMnuText = "";
        
        /// <summary>
        /// Static, so the last registry dirty count and the registry object are shared by every
        /// instance of this control in the process.
        /// </summary>
        private static int _lastSDKRegistryEventCount = 0;
        private static PISDKReg _sdkRegistryClass = new PISDKRegClass();

        /// <summary>
        /// onlyServer restricts the list to one collective; onlyOneServer mirrors whether it is
        /// non-null and is kept in step by ThisCollectiveOnly.
        /// </summary>
        private Boolean onlyOneServer = false;
        private PISDK.Server onlyServer = null;
        /// <summary>
        /// Name of the last server whose column update failed, so a failure is reported once per
        /// server instead of once per column or refresh.
        /// </summary>
        private string lastSrvInError = "";

        /// <summary>
        /// When set, selection results go to this container instead of through statusChangedEvent.
        /// </summary>
        internal SrvListStatusChanged myContainer;
        /// <summary>
        /// Owning drop-down form; when set, Enter, Escape, double-click and single-select choices
        /// call its OK or Cancel handlers.
        /// </summary>
        internal ServersDropDown myOwnerForm = null;
        private Boolean showColumnHeaders = false;
        /// <summary>
        /// Chooses which of the two saved column-width settings (SrvList_ColW or SrvList_ColW2) is
        /// read and written.
        /// </summary>
        private Boolean useAltSettings = false;
        
        /// <summary>
        /// cancelNextSelect makes the next ItemSelectionChanged return after clearing the flag;
        /// cancelNextCheck plays the same role for ItemChecked and for the check updates in the
        /// open and close handlers.
        /// </summary>
        private Boolean cancelNextSelect = false;
        private Boolean cancelNextCheck = false;
        private Boolean cancelServerEvent = false;
        private PISDK._DServersEvents_Event sEvents;


        /// <summary>
        /// settingsName is copied after InitializeComponent so it picks up the Name assigned there.
        /// </summary>
        public PIServersList()
        {
            InitializeComponent();
            this.settingsName = this.Name;
            serversList.Items.Clear();
        }

        /// <summary>
        /// Designer setup. The right-click menu holds fourteen entries in a fixed order (Connect,
        /// Connect As, Disconnect, Set Default, separator, Switch Member, Member Setup, separator,
        /// Refresh, separator, Add, Remove, separator, Properties), and ThisCollectiveOnly hides
        /// entries by that index. The image list holds three pairs (single server, collective,
        /// non-replicated), and the open and close handlers step ImageIndex within and between
        /// these pairs. Only the server-name column is added here; the other headers are created
        /// but attached later by ShowColumnHeaders.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIServersList));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuItemConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemConnectAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemSetDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuItemSwitchMember = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemMemberSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuItemRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cxnToMember1 = new System.Windows.Forms.ToolStripMenuItem();
            this.MemberMnuItemConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.MemberMnuItemDisConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.smallImages = new System.Windows.Forms.ImageList(this.components);
            this.pickListMenuStrip = new System.Windows.Forms.MenuStrip();
            this.cnxsTSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsTSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.serversList = new ListViewWithColumnContextMenu();
            this.PIServer = new ColumnHeaderEx();
            this.IPAddress = new ColumnHeaderEx();
            this.Version = new ColumnHeaderEx();
            this.OSVersion = new ColumnHeaderEx();
            this.User = new ColumnHeaderEx();
            this.Since = new ColumnHeaderEx();
            this.Description = new ColumnHeaderEx();
            this.contextMenuStrip1.SuspendLayout();
            this.pickListMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItemConnect,
            this.mnuItemConnectAs,
            this.mnuItemDisconnect,
            this.mnuItemSetDefault,
            this.toolStripSeparator1,
            this.mnuItemSwitchMember,
            this.mnuItemMemberSetup,
            this.toolStripSeparator2,
            this.mnuItemRefresh,
            this.toolStripSeparator3,
            this.mnuItemAdd,
            this.mnuItemRemove,
            this.toolStripSeparator5,
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.f1HelpProvider.SetShowHelp(this.contextMenuStrip1, ((bool)(resources.GetObject("contextMenuStrip1.ShowHelp"))));
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // mnuItemConnect
            // 
            resources.ApplyResources(this.mnuItemConnect, "mnuItemConnect");
            this.mnuItemConnect.Name = "mnuItemConnect";
            this.mnuItemConnect.Click += new System.EventHandler(this.mnuItemConnect_Click);
            // 
            // mnuItemConnectAs
            // 
            resources.ApplyResources(this.mnuItemConnectAs, "mnuItemConnectAs");
            this.mnuItemConnectAs.Name = "mnuItemConnectAs";
            this.mnuItemConnectAs.Click += new System.EventHandler(this.mnuItemConnectAs_Click);
            // 
            // mnuItemDisconnect
            // 
            this.mnuItemDisconnect.Name = "mnuItemDisconnect";
            resources.ApplyResources(this.mnuItemDisconnect, "mnuItemDisconnect");
            this.mnuItemDisconnect.Click += new System.EventHandler(this.mnuItemDisconnect_Click);
            // 
            // mnuItemSetDefault
            // 
            this.mnuItemSetDefault.Name = "mnuItemSetDefault";
            resources.ApplyResources(this.mnuItemSetDefault, "mnuItemSetDefault");
            this.mnuItemSetDefault.Click += new System.EventHandler(this.mnuItemSetDefault_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mnuItemSwitchMember
            // 
            this.mnuItemSwitchMember.Name = "mnuItemSwitchMember";
            resources.ApplyResources(this.mnuItemSwitchMember, "mnuItemSwitchMember");
            this.mnuItemSwitchMember.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mnuItemSwitchMember_DropDownItemClicked);
            this.mnuItemSwitchMember.DropDownOpening += new System.EventHandler(this.mnuItemSwitchMember_DropDownOpening);
            // 
            // mnuItemMemberSetup
            // 
            this.mnuItemMemberSetup.Name = "mnuItemMemberSetup";
            resources.ApplyResources(this.mnuItemMemberSetup, "mnuItemMemberSetup");
            this.mnuItemMemberSetup.Click += new System.EventHandler(this.mnuItemMemberSetup_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mnuItemRefresh
            // 
            this.mnuItemRefresh.Name = "mnuItemRefresh";
            resources.ApplyResources(this.mnuItemRefresh, "mnuItemRefresh");
            this.mnuItemRefresh.Click += new System.EventHandler(this.mnuItemRefresh_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // mnuItemAdd
            // 
            this.mnuItemAdd.Name = "mnuItemAdd";
            resources.ApplyResources(this.mnuItemAdd, "mnuItemAdd");
            this.mnuItemAdd.Click += new System.EventHandler(this.mnuItemAdd_Click);
            // 
            // mnuItemRemove
            // 
            this.mnuItemRemove.Name = "mnuItemRemove";
            resources.ApplyResources(this.mnuItemRemove, "mnuItemRemove");
            this.mnuItemRemove.Click += new System.EventHandler(this.mnuItemRemove_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // cxnToMember1
            // 
            this.cxnToMember1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MemberMnuItemConnect,
            this.MemberMnuItemDisConnect});
            this.cxnToMember1.Name = "cxnToMember1";
            resources.ApplyResources(this.cxnToMember1, "cxnToMember1");
            // 
            // MemberMnuItemConnect
            // 
            this.MemberMnuItemConnect.Name = "MemberMnuItemConnect";
            resources.ApplyResources(this.MemberMnuItemConnect, "MemberMnuItemConnect");
            // 
            // MemberMnuItemDisConnect
            // 
            this.MemberMnuItemDisConnect.Name = "MemberMnuItemDisConnect";
            resources.ApplyResources(this.MemberMnuItemDisConnect, "MemberMnuItemDisConnect");
            // 
            // smallImages
            // 
            this.smallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallImages.ImageStream")));
            this.smallImages.TransparentColor = System.Drawing.SystemColors.Window;
            this.smallImages.Images.SetKeyName(0, "PI10Single3.ico");
            this.smallImages.Images.SetKeyName(1, "PI10Single3.ico");
            this.smallImages.Images.SetKeyName(2, "PICollective.png");
            this.smallImages.Images.SetKeyName(3, "PICollective.png");
            this.smallImages.Images.SetKeyName(4, "PINon-ReplicatedServer.bmp");
            this.smallImages.Images.SetKeyName(5, "PINon-ReplicatedServer.bmp");
            // 
            // pickListMenuStrip
            // 
            this.pickListMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cnxsTSMenuItem});
            resources.ApplyResources(this.pickListMenuStrip, "pickListMenuStrip");
            this.pickListMenuStrip.Name = "pickListMenuStrip";
            this.f1HelpProvider.SetShowHelp(this.pickListMenuStrip, ((bool)(resources.GetObject("pickListMenuStrip.ShowHelp"))));
            // 
            // cnxsTSMenuItem
            // 
            resources.ApplyResources(this.cnxsTSMenuItem, "cnxsTSMenuItem");
            this.cnxsTSMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsTSMenuItem,
            this.toolStripSeparator4});
            this.cnxsTSMenuItem.Name = "cnxsTSMenuItem";
            this.cnxsTSMenuItem.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
            // 
            // optionsTSMenuItem
            // 
            this.optionsTSMenuItem.Name = "optionsTSMenuItem";
            resources.ApplyResources(this.optionsTSMenuItem, "optionsTSMenuItem");
            this.optionsTSMenuItem.Click += new System.EventHandler(this.optionsTSMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // f1HelpProvider
            // 
            resources.ApplyResources(this.f1HelpProvider, "f1HelpProvider");
            // 
            // serversList
            // 
            this.serversList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.serversList.AutoArrange = false;
            this.serversList.CausesValidation = false;
            this.serversList.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.serversList, "serversList");
            this.serversList.FullRowSelect = true;
            this.serversList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.f1HelpProvider.SetHelpNavigator(this.serversList, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("serversList.HelpNavigator"))));
            this.serversList.HideSelection = false;
            this.serversList.MultiSelect = false;
            this.serversList.Name = "serversList";
            this.serversList.ShowColumnContextMenu = false;
            this.serversList.ShowGroups = false;
            this.f1HelpProvider.SetShowHelp(this.serversList, ((bool)(resources.GetObject("serversList.ShowHelp"))));
            this.serversList.SmallImageList = this.smallImages;
            this.serversList.UseCompatibleStateImageBehavior = false;
            this.serversList.View = System.Windows.Forms.View.Details;
            this.serversList.ItemActivate += new System.EventHandler(this.serversList_ItemActivate);
            this.serversList.VisibleChanged += new System.EventHandler(this.serversList_VisibleChanged);
            this.serversList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.serversList_ItemChecked);
            this.serversList.DoubleClick += new System.EventHandler(this.serversList_DoubleClick);
            this.serversList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.serversList_ColumnClick);
            this.serversList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.serversList_MouseDown);
            this.serversList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.serversList_ItemSelectionChanged);
            this.serversList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.serversList_KeyDown);
            // 
            // PIServer
            // 
            resources.ApplyResources(this.PIServer, "PIServer");
            this.PIServer.Visible = true;
            // 
            // IPAddress
            // 
            this.IPAddress.Name = "IPAddress";
            this.IPAddress.Tag = "IPAddress";
            resources.ApplyResources(this.IPAddress, "IPAddress");
            this.IPAddress.Visible = false;
            // 
            // Version
            // 
            this.Version.Name = "Version";
            this.Version.Tag = "Version";
            resources.ApplyResources(this.Version, "Version");
            this.Version.Visible = false;
            // 
            // OSVersion
            // 
            this.OSVersion.Name = "OSVersion";
            this.OSVersion.Tag = "OSVersion";
            resources.ApplyResources(this.OSVersion, "OSVersion");
            this.OSVersion.Visible = false;
            // 
            // User
            // 
            this.User.Name = "User";
            this.User.Tag = "User";
            resources.ApplyResources(this.User, "User");
            this.User.Visible = false;
            // 
            // Since
            // 
            this.Since.Name = "Since";
            this.Since.Tag = "Since";
            resources.ApplyResources(this.Since, "Since");
            this.Since.Visible = false;
            // 
            // Description
            // 
            this.Description.Name = "Description";
            this.Description.Tag = "Description";
            resources.ApplyResources(this.Description, "Description");
            this.Description.Visible = false;
            // 
            // PIServersList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pickListMenuStrip);
            this.Controls.Add(this.serversList);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.f1HelpProvider.SetHelpString(this, global::OSIsoft.PISDKControls.Properties.Resources.String1);
            this.Name = "PIServersList";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.PIServersList_Load);
            this.Resize += new System.EventHandler(this.PIServersList_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.pickListMenuStrip.ResumeLayout(false);
            this.pickListMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds a new Connections menu for a host to merge into its own menu, cloning the
        /// options, refresh, add and remove items with click handlers bound to this control. It
        /// also updates the enabled and visible state of the original right-click items, so calling
        /// it changes this control's own context menu as well.
        /// </summary>
        public System.Windows.Forms.ToolStripMenuItem GetMenuItems()
        {
            ToolStripMenuItem mnuConnections = new ToolStripMenuItem();
            mnuConnections.Text = cnxsTSMenuItem.Text;

            mnuConnections.DropDownItems.Add(CloneMenu((ToolStripMenuItem)cnxsTSMenuItem.DropDownItems[0],
                new EventHandler(this.optionsTSMenuItem_Click)));
            mnuConnections.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());

            // Add, Remove and Properties are enabled before cloning, because CloneMenu copies
            // Enabled and also uses it as Visible; in read-only mode the cloned Add and Remove
            // therefore appear hidden.
            Boolean enabled = !this.readOnly;
            mnuItemAdd.Enabled = enabled;
            mnuItemRemove.Enabled = enabled;
            propertiesToolStripMenuItem.Enabled = enabled;
            // Properties needs both a writable list and showSrvPropertiesDlg; a read-only list
            // never enables it.
            if (propertiesToolStripMenuItem.Enabled)
            {
                propertiesToolStripMenuItem.Enabled = this.showSrvPropertiesDlg;
            }

            mnuConnections.DropDownItems.Add(CloneMenu((ToolStripMenuItem)contextMenuStrip1.Items["mnuItemRefresh"],
                new EventHandler(this.mnuItemRefresh_Click)));
            // The separator before Add and Remove is added only when those items can be shown.
            if (!this.readOnly)
            {
                mnuConnections.DropDownItems.Add(new ToolStripSeparator());
            }
            mnuConnections.DropDownItems.Add(CloneMenu((ToolStripMenuItem)contextMenuStrip1.Items["mnuItemAdd"],
                new EventHandler(this.mnuItemAdd_Click)));
            mnuConnections.DropDownItems.Add(CloneMenu((ToolStripMenuItem)contextMenuStrip1.Items["mnuItemRemove"],
                new EventHandler(this.mnuItemRemove_Click)));

            // The originals in the right-click menu are hidden, not just disabled, when the list
            // is read-only.
            mnuItemAdd.Visible = mnuItemRemove.Visible = propertiesToolStripMenuItem.Visible = enabled;
            if (propertiesToolStripMenuItem.Visible)
            {
                propertiesToolStripMenuItem.Visible = this.showSrvPropertiesDlg;
            }
            // Separator 3 sits above Add and Remove and separator 5 above Properties; each is
            // shown only if something follows it. Example: read-only with properties allowed gives
            // 3 shown and 5 shown; read-only without properties hides both.
            this.toolStripSeparator3.Visible = this.showSrvPropertiesDlg || !this.readOnly;
            this.toolStripSeparator5.Visible = this.showSrvPropertiesDlg && this.toolStripSeparator3.Visible;

            return mnuConnections;
        }


		/// <summary>
		/// Win32 SendMessage, used to send the list view a message that replaces its hot-tracking
		/// cursor.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// List-view message that sets the hot cursor; the handlers pass the standard arrow cursor
		/// handle with it.
		/// </summary>
		public const UInt32 LVM_SETHOTCURSOR = 0x1000 + 62;

        #region Property Methods

		/// <summary>
		/// Can user add/remove and administer servers?
		/// </summary>
		[Description("Can user add/remove and administer servers?")]
		[DefaultValue(true)]
		public bool ReadOnly
		{
			get
			{
				// Every public property accessor that checks IsDisposed throws
				// ObjectDisposedException after disposal instead of touching released controls.
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return this.readOnly;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				this.readOnly = value;
                // Clears the member entries under Switch Member, since they depend on the
                // read-only mode.
                this.mnuItemSwitchMember.DropDown.Items.Clear();
			}
		}

        /// <summary>
        /// Can user invoke menus
        /// </summary>
        [DefaultValue(true)]
        [Description("Can user invoke menus")]
        public bool AllowContextMenu
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return this.contextMenuStrip1.Enabled;
            }
            set
            {
               if (this.IsDisposed)
                   throw new ObjectDisposedException(Name);
               // The strip is detached from the list rather than disabled, so a right-click over
               // the list shows no menu at all.
               if (!value)
               {
                   this.serversList.ContextMenuStrip = null;
               }
               else
               {
                   this.serversList.ContextMenuStrip = this.contextMenuStrip1;
               }
            }
        }


		/// <summary>
		/// Connect/login to the server on select
		/// </summary>
		[DefaultValue(false)]
		[Description("Connect/login to the server on select")]
		public bool ConnectOnSelect
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return this.connectOnSelect;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				this.connectOnSelect = value;
			}
		}

		/// <summary>
		/// Show/include DefaultServer in the list
		/// </summary>
		[DefaultValue(false)]
		[Description("Show/include DefaultServer in the list")]
		public bool ShowDefaultServer
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return this.showDefaultServer;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
                // Acts only on an actual change, so setting the same value twice never inserts a
                // second default entry.
                if (showDefaultServer != value)
                {
                    // Turning the entry on needs at least one loaded item, because the entry is a
                    // clone of the default server's existing row.
                    if (value && serversList.Items.Count > 0)
                    {
                        if (this.piSDK == null)
                            this.piSDK = new PISDKClass();
                        // ListViewItem.Clone copies the subitems and font, so the default entry
                        // shows the same column data and bold state as the real server row.
                        ListViewItem defSrv = (ListViewItem)this.serversList.Items[this.piSDK.Servers.DefaultServer.Name].Clone();
                       
                        // Both key and text become the default label, which lets
                        // Items[defServertText] find the entry later.
                        defSrv.Name = defSrv.Text = defServertText;
                        if (value)
                        {
                            this.serversList.Items.Insert(0, defSrv);
                        }
                    }
                    else
                    {
                        // Removal is by the default label key.
                        this.serversList.Items.Remove(this.serversList.Items[this.defServertText]);
                    }
                }
                this.showDefaultServer = value;
			}
		}

		/// <summary>
		/// Allow users to select multiple servers
		/// </summary>
		[Description("Allow users to select multiple servers")]
		[DefaultValue(false)]
		public bool MultiSelect
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return this.serversList.MultiSelect;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);

                // Hover selection is turned off in both modes so pointing at a row never changes
                // the selection.
                serversList.MultiSelect = value;
                serversList.HoverSelection = false;
                // With several items selectable, activation needs a double click; in single-select
                // one click activates and confirms.
                serversList.Activation = (value) ? System.Windows.Forms.ItemActivation.Standard : System.Windows.Forms.ItemActivation.OneClick;
                // The Remove entry switches to the plural resource text in multi-select mode and
                // back to the saved original otherwise.
                if (value)
                {
                    mnuItemRemove.Text = Properties.Resources.SRVLIST_REM_SRVRS;
                }
                else
                {
                    mnuItemRemove.Text = this.initialRemMnuText;
                }

                if (value)
                {
                    serversList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                    // Removing a delegate that is not attached is a no-op, so removing before
                    // adding keeps each handler attached exactly once. In multi-select, selection
                    // changes are handled per item; in single-select, activation drives selection
                    // through serversList_ItemActivate.
                    serversList.ItemActivate -= new EventHandler(serversList_ItemActivate);
                    serversList.ItemSelectionChanged -= new ListViewItemSelectionChangedEventHandler(this.serversList_ItemSelectionChanged);
                    serversList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.serversList_ItemSelectionChanged);
                }
				else
				{
                    serversList.ItemSelectionChanged -= new ListViewItemSelectionChangedEventHandler(this.serversList_ItemSelectionChanged);
                    serversList.ItemActivate -= new EventHandler(serversList_ItemActivate);
                    serversList.ItemActivate += new EventHandler(serversList_ItemActivate);
                    this.BorderStyle = System.Windows.Forms.BorderStyle.None;
				}
			}
		}

		/// <summary>
		/// Show item icons
		/// </summary>
		[Description("Show item icons")]
		[DefaultValue(true)]
		public bool ShowIcons
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				// Icons count as shown whenever an image list is attached to the ListView.
				if (serversList.SmallImageList == null)
					return false;
				else
					return true;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				serversList.SmallImageList = (value) ? smallImages : null;
			}
		}


		/// <summary>
		/// Show item tooltips
		/// </summary>
		[Description("Show item tooltips")]
		[DefaultValue(false)]
		public bool ShowToolTips
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return serversList.ShowItemToolTips;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				serversList.ShowItemToolTips = value;
			}
		}

		/// <summary>
		/// Show/use checkboxes items in the list
		/// </summary>
		[Description("Show/use checkboxes items in the list")]
		[DefaultValue(false)]
        public bool ShowCheckBoxes
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return serversList.CheckBoxes;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
                
                // Detaching first keeps repeated calls from attaching ItemChecked more than once;
                // it is attached again only when check boxes are on.
                try
                {
                    this.serversList.ItemChecked -= new System.Windows.Forms.ItemCheckedEventHandler(this.serversList_ItemChecked);
                }
                catch (Exception e) {
                    //just in case not done
                }
				serversList.CheckBoxes = value;
                if (value)
                {
                    this.serversList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.serversList_ItemChecked);
                }
			}
		}

        /// <summary>
        /// Show column headers and report view of servers
        /// </summary>
        public Boolean ShowColumnHeaders
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return this.showColumnHeaders;
            }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);

                // Skipped at design time, because the column setup below queries servers.
                if (this.DesignMode)
                {
                    return; // Visual Studio hangs when resizing a class that includes this control !!!
                }
                if (!value)
                {
                    serversList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
                }
                else
                {
                    // Clickable headers are needed for serversList_ColumnClick to sort by column.
                    serversList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
                    serversList.ShowColumnContextMenu = true;

                    // Columns are added and widths restored only on a change from hidden to shown,
                    // not on every set to true.
                    if (!showColumnHeaders)
                    {
                        // Only when just the server-name column exists, so the extra columns are
                        // never added twice; then the saved column menu state for settingsName is
                        // applied.
                        if (serversList.Columns.Count <= 1)
                        {
                            serversList.Columns.AddRange(new ColumnHeaderEx[] {
                    this.IPAddress,
                    this.Version,
                    this.OSVersion,
                    this.User,
                    this.Since,
                    this.Description});
                            serversList.LoadCachedContextMenuState(settingsName);
                        }

                        // Saved widths come from one of two settings slots chosen by
                        // useAltSettings, the same slot Dispose writes to.
                        ArrayList colWidths;
                        if (!useAltSettings)
                        {
                            colWidths = global::OSIsoft.PISDKControls.CxnManager.Settings1.Default.SrvList_ColW;
                        }
                        else
                        {
                            colWidths = global::OSIsoft.PISDKControls.CxnManager.Settings1.Default.SrvList_ColW2;
                        }
                        // A missing or empty saved list keeps the designer widths.
                        if (colWidths != null && colWidths.Count > 0)
                        {
                            this.ColumnWidths = colWidths;
                        }
                    }
                }
                // Every row's column data is rebuilt on each set, which queries each server
                // listed.
                this.showColumnHeaders = value;
                PIServer.Visible = true;  //put these here because they didn't show up thru the serverslist initialization
                updateAllServerColumns();
            }
        }

        /// <summary>
        /// Saves the current column widths to settings (once, and only when headers are shown),
        /// disposes child components and releases the SDK COM object. Errors are swallowed so
        /// base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (this.showColumnHeaders && !this._isDisposed)
                {
                    _isDisposed = true;
                    ArrayList arrayList = new ArrayList();
                    // Widths are stored in column order, matching how the ColumnWidths setter
                    // applies them by index.
                    foreach (ColumnHeaderEx colHdr in this.serversList.Columns)
                    {
                        arrayList.Add(colHdr.Width);
                    }

                    if (!this.useAltSettings)
                    {
                        global::OSIsoft.PISDKControls.CxnManager.Settings1.Default.SrvList_ColW = (ArrayList)arrayList;

                    }
                    else
                    {
                        global::OSIsoft.PISDKControls.CxnManager.Settings1.Default.SrvList_ColW2 = (ArrayList)arrayList;
                    }

                    Settings1.Default.Save();
                }
                if (disposing)
                {
                    if (components != null)
                        components.Dispose();
                    if (this.piSDK != null)
                    {
                        // ReleaseComObject is called only if the object really is a COM wrapper;
                        // the field is cleared afterwards so nothing uses the released object.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(this.piSDK)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.piSDK);
                        this.piSDK = null;
                    }
                }
            }
            catch (Exception e) {
                //just in case
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Collective Connection Preference
		/// </summary>
		[DefaultValue("ANY")]
		[Description("Collective Connection Preference")]
		public string ConnectionPreference
		{
			get
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				return this.cxnPreference;
			}
			set
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				this.cxnPreference = value;
			}
		}

        /// <summary>
        /// Only show members for this collective serves (mini-mode
        /// </summary>
        [Description("Only show members for this collective serves (mini-mode")]
        [DefaultValue(null)]
        public PISDK.Server ThisCollectiveOnly
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return onlyServer;
            }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                
                onlyServer = value;

                // Transitions: a null value after a set server turns expansion off; a server turns
                // it on; null after null returns without touching the menu or the list.
                bool origFlag = onlyOneServer;
                onlyOneServer = onlyServer != null;
                
                if (!onlyOneServer && origFlag)
                {
                    expandCollectives = false;
                }
                else
                {
                    if (onlyOneServer)
                        expandCollectives = true;
                    else
                        return;
                }
                
                // Starting at index 3 leaves Connect, Connect As and Disconnect visible; from Set
                // Default through Properties, entries are hidden while restricted to one
                // collective and shown again otherwise.
                for (int k = 3; k < contextMenuStrip1.Items.Count; k++)
                {
                    contextMenuStrip1.Items[k].Visible = !onlyOneServer;
                }

                // The list is cleared and, in single-select mode, reloaded so it matches the new
                // restriction.
                if (serversList.Items != null && serversList.Items.Count > 0)
                {
                    serversList.Items.Clear();
                }
                if (!this.MultiSelect)
                    this.PIServersList_Load(this, new EventArgs());

            }
        }
		#endregion

		#region PICommonUI Methods

		/// <summary>
		/// Get the currently selected server or the first in the list if none selected
		/// </summary>
		[Description("Get the currently selected server or the first in the list if nothing is selected")]
        [DefaultValue(null)]
		public PISDK.Server SelectedServer
		{
			get 
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				// At design time no server is queried.
				if (this.DesignMode)
					return null;
				// With firstOnly set, getSelectedServers stops after the first selected item; with
				// nothing selected it falls back to the first row or the SDK default server.
				PISDK.Server[] srvs = getSelectedServers(false, true);
				if (srvs != null && srvs.Length > 0)
					return srvs[0];
				else
					return null;
			}
			set
			{
				// A single server is selected by wrapping its name in an array for
				// setSelectedServers.
				string[] srvNames = { value.Name};
				setSelectedServers(srvNames);
			}
		}

        /// <summary>
        /// Get the currently selected servers or null if none selected
        /// </summary>
        [DefaultValue(null)]
        [Description("Get the currently selected servers or null if none selected")]
        public PISDK.Server[] SelectedServers
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                if (this.DesignMode)
                    return new PISDK.Server[0];
                // Unlike SelectedServer, this passes firstOnly false, so every selected item is
                // resolved.
                return this.getSelectedServers(false, false);
            }
            set
            {
                if (value == null)
                    return;
                string[] srvs = new string[value.Length];
                for (int k = 0; k < value.Length; k++)
                {
                    srvs[k] = value[k].Name;
                    setSelectedServers(srvs);
                }
            }
        }


		/// <summary>
		/// Get the currently selected server name or the first in the list if none selected
		/// </summary>
		[Description("Get the currently selected server name or the first in the list if nothing is selected")]
        [DefaultValue(null)]
		public string SelectedServerName
		{
			get 
			{
				if (this.IsDisposed)
					throw new ObjectDisposedException(Name);
				if (this.DesignMode)
					return "";
				// Returns "" rather than null when no server can be resolved, including when
				// getSelectedServers fails and returns null.
				PISDK.Server[] srvs = getSelectedServers(false, true);
				if (srvs == null || srvs.Length == 0)
					return "";
				else
					return  srvs[0].Name;
			}
			set
			{
				// An empty name leaves the selection unchanged.
				if (value.Equals(String.Empty))
					return;
				string[] srvName = { value };
				setSelectedServers(srvName);
			}
		}


		/// <summary>
		/// Get the currently selected servers or null if none selected
		/// </summary>
		[Description("Get the currently selected servers or null if none selected")]
        [DefaultValue(null)]
		public string[] SelectedServerNames
		{
            get
            {
                string[] curSrvs = null;
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                if (this.DesignMode)
                    return new string[0];
                // Selected items give their Text; the fallback scan below gives item Name instead.
                if (serversList.SelectedItems.Count > 0)
                {
                    curSrvs = new string[serversList.SelectedItems.Count];
                    for (int k = 0; k < serversList.SelectedItems.Count; k++)
                    {
                        curSrvs[k] = serversList.SelectedItems[k].Text;
                    }
                }
                else
                {
                    if (serversList.Items.Count > 0)
                    {
                        ArrayList names = new ArrayList();
                        foreach (ListViewItem item in serversList.Items)
                        {
                            if (item.Selected)
                            {
                                names.Add(item.Name);
                            }
                        }

                        if (names.Count > 0)
                        {
                            curSrvs = (string[])names.ToArray(typeof(string));
                        }
                        else
                        {
                            // While the list is still loading and nothing is selected, the first
                            // row's name stands in; after loading, no selection gives null.
                            if (this.isLoading && serversList.Items.Count > 0)
                            {
                                curSrvs = new string[1];
                                curSrvs[0] = serversList.Items[0].Name;
                            }
                        }
                    }
                }
                return curSrvs;
            }
			set
			{
				// Null, an empty array, or an array holding one null or empty name leaves the
				// selection unchanged.
				if (value != null && value.Length == 1 && string.IsNullOrEmpty(value[0]))
					return;
                if (value == null || value.Length == 0)
                    return;
				setSelectedServers(value);
			}

		}
		#endregion


		#region Private (internal) Properties
        /// <summary>
        /// Expand collectives to show member servers
        /// </summary>
        [Description("Expand collectives to show member servers")]
        [DefaultValue(false)]
        internal bool ExpandCollectives
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return this.expandCollectives;
            }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                // Only a real change clears and reloads the list, and only if it had items; in
                // multi-select mode the list stays empty after clearing.
                if (value != expandCollectives)
                {
                    expandCollectives = value;
                    if (this.serversList.Items != null && this.serversList.Items.Count > 0)
                    {
                        this.serversList.Items.Clear();
                        if (!this.MultiSelect)
                            this.PIServersList_Load(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Server list sort mode
        /// </summary>
        [Description("Server list sort mode")]
        [DefaultValue(PIServerPickList.SrvSortMode.None)]
        internal PIServerPickList.SrvSortMode SortMode
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return this.srvSortMode;
            }
            set
            {
                // These setters re-sort only on a change and skip the disposal check that the
                // getters make.
                if (this.srvSortMode != value)
                {
                    this.srvSortMode = value;
                    sortSrvList();
                }
            }
        }

        /// <summary>
        /// Server list sort direction
        /// </summary>
        [Description("Server list sort direction")]
        [DefaultValue(PIServerPickList.SrvSortDirection.None)]
        internal PIServerPickList.SrvSortDirection SortDirection
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(Name);
                return this.srvSortDir;
            }
            set
            {
                if (this.srvSortDir != value)
                {
                    this.srvSortDir = value;
                    sortSrvList();
                }
            }
        }

		#endregion

        /// <summary>
        /// Copies name, text, enabled state and shortcut keys into a new menu item and binds the
        /// given click handler instead of copying handlers. Visible is taken from Enabled, so a
        /// disabled source yields a hidden clone.
        /// </summary>
        internal static System.Windows.Forms.ToolStripMenuItem CloneMenu(System.Windows.Forms.ToolStripMenuItem menu, EventHandler eventHandler)
        {
            ToolStripMenuItem newMenu = new ToolStripMenuItem();
            newMenu.Name = menu.Name;
            newMenu.Text = menu.Text;
            newMenu.Enabled = menu.Enabled;
            newMenu.Visible = menu.Enabled;
            newMenu.ShortcutKeys = menu.ShortcutKeys;
            newMenu.ShowShortcutKeys = menu.ShowShortcutKeys;
            newMenu.Click += eventHandler;
            return newMenu;
        }


        /// <summary>
        /// Returns two parallel arrays indexed like CompleteColumnList, so entry k of both
        /// describes the same column; SetColumnVisibility takes the same index.
        /// </summary>
        internal void GetColumnVisibilityStates(out string[] columnCaptions, out bool[] columnVisibleStates)
        {
            int count = serversList.Columns.CompleteColumnList.Count;
            columnCaptions = new string[count];
            columnVisibleStates = new bool[count];
            int k = 0;
            foreach (ColumnHeaderEx column in serversList.Columns.CompleteColumnList)
            {
                    columnCaptions[k] = column.Text;
                    columnVisibleStates[k++] = column.Visible;
            }
        }

        internal Boolean SetColumnVisibility(int columnIndex, Boolean isVisible)
        {
            // An index outside CompleteColumnList returns false and changes nothing.
            if (columnIndex < 0 || columnIndex >= serversList.Columns.CompleteColumnList.Count)
                return false;
            else
                serversList.Columns.CompleteColumnList[columnIndex].Visible = isVisible;
            return true;
        }


        /// <summary>
        /// Show Properties Form for the selected server
        /// </summary>
        [Description("Show Properties Form for the selected server")]
        [DefaultValue(false)]
        internal bool AllowSrvPropertiesPopUp
        {
            get
            {
                return this.showSrvPropertiesDlg;
            }
            // Also gates double-click in serversList_DoubleClick and the Properties item in
            // GetMenuItems.
            set
            {
                this.showSrvPropertiesDlg = value;
                ((ToolStripItem)this.contextMenuStrip1.Items["propertiesToolStripMenuItem"]).Visible = value;
            }
        }

        /// <summary>
        /// Hide server properties menu item
        /// </summary>
        [Description("Hide server properties menu item")]
        [DefaultValue(false)]
        internal Boolean HideSettingsMenuItem
        {
            get
            {
                return this.propertiesToolStripMenuItem.Visible;
            }
            set
            {
                // Setting true hides the Properties entry of the right-click menu.
                this.propertiesToolStripMenuItem.Visible = !value;
            }
        }
        // end of properties

        internal ListView.ListViewItemCollection getCurrentServers()
        {
            // Loads the list first when it has not been loaded yet, so callers always get
            // populated items.
            if (isLoading)
                PIServersList_Load(this, new EventArgs());
            return serversList.Items;
        }


        /// <summary>
        /// Any failure while resolving or reading the server, such as an unknown name, is reported
        /// as not connected.
        /// </summary>
        internal bool IsConnected(string srvName)
        {
            bool connected = false;
            try
            {
                PISDK.Server srv = getServerForItem(srvName, false);
                connected = srv.Connected;
            }
            catch
            {
            }
            return connected;
        }

        internal Boolean selectNextServer(Boolean getNext, out string newSelection)
        {
            newSelection = "";
            return false;
        }

        internal int ItemHeight
        {
            get
            {
                return this.itemHeight;
            }
            set
            {
                this.itemHeight = value;
            }
        }

        internal int ItemCount
        {
            get
            {
                return this.serversList.Items.Count;
            }
        }

        /// <summary>
        /// Returns the number of items currently selected - should use SelectedServers or SelectedServerNames instead.
        /// </summary>
        internal int SelectedCount
        {
            get
            {
                return this.serversList.SelectedItems.Count;
            }
        }

        /// <summary>
        /// Returns the number of items currently connected and bold
        /// </summary>
        internal int ConnectedCount
        {
            // Counts only the selected rows whose font is bold; bold is what srvsEvents_OnOpen
            // sets when a server opens.
            get
            {
                int conns = 0;
                foreach (ListViewItem item in serversList.SelectedItems)
                {
                    if (item.Font.Bold)
                        conns++;
                }
                return conns;
            }
        }

        internal int ColumnWidth
        {
            get
            {
                // Width of the server-name column, the first column.
                return serversList.Columns[0].Width;
            }
            set
            {
                serversList.Columns[0].Width = value;
            }
        }
        /// <summary>
        /// This is the kludge method used to fire of the node selection events when the DSD closes
        /// The container can listen for it's own events instead but this needs to be implemented.
        /// </summary>
        /// <returns></returns>
        internal bool updateSrvListOnClose(Boolean isCancel)
        {
            if (myContainer == null)
                return false;
            Boolean changed = false;
            Boolean selState = false;
            
            // The first row's text is the default name, replaced by the first selected item when
            // there is one.
            string name = serversList.Items[0].Text;
            if (serversList.SelectedItems != null && serversList.SelectedItems.Count > 0)
                name = serversList.SelectedItems[0].Text;

            // Without a snapshot any selection counts as a change.
            if (currentSelItems == null || currentSelItems.Length == 0)
            {
                changed = true;
            }
            else
            {
                if (serversList.MultiSelect)
                {
                    // In multi-select a different count is a change; with the same count, any
                    // snapshot name missing from the selection is a change.
                    if (serversList.SelectedItems != null && serversList.SelectedItems.Count != currentSelItems.Length)
                        changed = true;
                    else
                    {
                        foreach (ListViewItem item in currentSelItems)
                        {
                            if (serversList.SelectedItems != null && !serversList.SelectedItems.ContainsKey(item.Name))
                                changed = true;
                        }
                        if (changed)
                            if (serversList.SelectedItems != null && serversList.SelectedItems.Count > 0)
                                selState = serversList.SelectedItems[0].Selected;
                    }
                }
                else
                {
                    if (currentSelItems != null && currentSelItems.Length > 0)
                    {
                        // In single-select mode the snapshot's first text is compared with the
                        // current name. Example: snapshot "A", user picks "B" gives changed true
                        // and name "B".
                        if (currentSelItems[0].Text != name)
                        {
                            changed = true;
                        }
                        // In single-select mode this reads SelectedItems[0] when something is
                        // still selected.
                        if (serversList.SelectedItems.Count > 0)
                            selState = serversList.SelectedItems[0].Selected;
                    }
                }
                // On cancel the current selection is replaced with the snapshot; name ends as the
                // last snapshot item, so after the example above the container is told "A" with
                // selected true.
                if (isCancel) 
                {
                    if (serversList.SelectedItems != null)
                        serversList.SelectedItems.Clear();

                    // Restore back to last selection
                    foreach (ListViewItem item in currentSelItems)
                    {
                        serversList.Items[item.Name].Selected = true;
                        name = item.Name;
                        selState = true;
                    }
                }
            }
            // Both MultiSelect branches require a change and a non-empty name; a cancel always
            // notifies.
            if (isCancel || (!MultiSelect && changed != false && name != "") || (MultiSelect && changed != false && name != ""))
            {
                myContainer.fireNodeSelected(name, selState);
            }
            
            return changed;
        }


        internal ArrayList ColumnWidths
        {
            get
            {
                ArrayList colWidths = new ArrayList();
                // Widths are reported only when more than the server-name column exists; otherwise
                // the list is empty.
                if (serversList.Columns.Count > 1)
                {
                    foreach (ColumnHeader column in serversList.Columns)
                    {
                        colWidths.Add(column.Width);
                    }
                }
                return colWidths;
            }
            set
            {
                // Widths are applied by column index and must be boxed ints; extra entries are
                // ignored. Example: [150, 90, 60] on a seven-column list sets the first three
                // columns.
                if (value != null && value.Count > 0)
                {
                    int k = 0;
                    for (k = 0; k < value.Count; k++)
                    {
                        if (k < serversList.Columns.Count)
                        {
                            serversList.Columns[k].Width = (int)value[k];
                        }
                    }
                }
            }
        }
        internal Boolean UseAltSettings
        {
            get
            {
                return this.useAltSettings;
            }
            set
            {
                this.useAltSettings = value;
            }
        }
        internal string SettingsName
        {
            set
            {
                this.settingsName = value;
            }
        }
        #region Event Handlers

        private void serversList_VisibleChanged(object sender, EventArgs e)
        {
            //fixes cursor display bug
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessage(serversList.Handle, LVM_SETHOTCURSOR, IntPtr.Zero, System.Windows.Forms.Cursors.Arrow.Handle);
            //end fix
            serversList.HoverSelection = selectedByRClick = false;
            // The rest runs only when the list is being shown with items.
            if (serversList != null && serversList.Items.Count > 0 && serversList.Visible == true)
            {
                // A changed registry triggers a full refresh and returns before taking a selection
                // snapshot.
                if (PIServersList.hasSDKRegistryChanged())  //updates the list for new & changed servers based on PISDKRegistry
                {
                    this.mnuItemRefresh_Click(this, null);
                    return;
                }

                // Snapshot used by updateSrvListOnClose to detect changes and to restore on
                // cancel.
                currentSelItems = new ListViewItem[serversList.SelectedItems.Count];
                serversList.SelectedItems.CopyTo(currentSelItems, 0);

                // With cancelNextSelect set, selecting the first row when nothing is selected does
                // not connect or confirm the owner form; the flag is cleared right after in case
                // no selection event consumed it.
                cancelNextSelect = true;
                if (serversList.SelectedItems.Count == 0) // if can't find previous selection
                {
                   serversList.Items[0].Selected = true; // let right events get fired
                    
                }
                cancelNextSelect = false;
            }
        }

        private void PIServersList_Resize(object sender, System.EventArgs e)
        {
            // With only the server-name column, it fills the control width minus five pixels.
            if (serversList.Columns.Count == 1)
                serversList.Columns[0].Width = serversList.Width - 5;

        }
        // these methods are here to firecall events
         private void serversList_DoubleClick(object sender, EventArgs e)
        {
             // Double-click does nothing unless server properties may be shown.
             if (!this.showSrvPropertiesDlg)
                 return;
            ListViewItem item = null;
            try
            {
                // SelectedItems[0] throws when nothing is selected; that leaves item null and the
                // click is ignored.
                item = serversList.SelectedItems[0];
            }
            catch (Exception nothingSelected) { } // nothing selected
            if (item != null)
                if (myOwnerForm != null)
                {
                    myOwnerForm.okButton_Click(sender, e);
                }
                else
                {
                    propertiesToolStripMenuItem_Click(sender, e);
                }
        }


        private void serversList_Enter(object sender, EventArgs e)
        {
            //fixes cursor display bug
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessage(serversList.Handle, LVM_SETHOTCURSOR, IntPtr.Zero, System.Windows.Forms.Cursors.Arrow.Handle);
            //end fix
            if (serversList.SelectedItems.Count == 0)  // might be kicked off when DropDown
                serversList.Items[0].Selected = true;


        }

        private void serversList_KeyDown(object sender, KeyEventArgs e)
        { // Automate keyboard shortcuts for containers
            // Escape cancels the owner form. Enter connects the first selected server when
            // ConnectOnSelect is on, then confirms.
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    if (myOwnerForm != null)
                        myOwnerForm.cancelButton_Click(sender, e);
                }
                else
                {
                    if (connectOnSelect)
                    {
                        connectToServer(serversList.SelectedItems[0].Name);
                    }
                    if (myOwnerForm != null)
                        myOwnerForm.okButton_Click(sender, e);
                }
            }
            else if (e.KeyCode == Keys.Space)
            {
                // With check boxes shown, Space is left to the ListView so it toggles the check,
                // which ItemChecked handles.
                if (this.ShowCheckBoxes)
                    return;
                foreach (ListViewItem item in serversList.SelectedItems)
                {
                    // The default entry is skipped; Space toggles the connection of each other
                    // selected row, with a bold font taken as connected.
                    if (!item.Text.Equals(defServertText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Server srv;
                        if (item.Font.Bold)
                        {
                            // A bold row whose server reports disconnected only gets its font
                            // reset, bringing the display back in line.
                            srv = Utility.openServerByName2(this.piSDK, item.Text, false);
                            if (srv.Connected)
                                srv.Close();
                            else
                                item.Font = new Font(item.Font, FontStyle.Regular); // somehow we got out of sync - update the font
                        }
                        else
                        {
                            connectToServer(item.Text);
                        }
                    }
                }
                // In single-select mode the selection event that may follow Space is ignored, so
                // it does not also confirm the owner form.
                if (!MultiSelect)
                {
                    cancelNextSelect = true;
                }
            }
            else
            {
                // In a single-select drop-down, Up and Down set cancelNextSelect so moving through
                // rows does not confirm the form on every step; ItemSelectionChanged would
                // otherwise call okButton_Click.
                if (!MultiSelect && myOwnerForm != null && (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up))
                { // use this instead of ItemChange event
                    cancelNextSelect = true;
                    
                }
                else if (e.KeyCode == Keys.Delete && !readOnly)
                    {
                    if (serversList.Items.Count >= 2)
                        mnuItemRemove_Click(sender, e);
                }
                else if (e.KeyCode == Keys.F5)
                    {
                        mnuItemRefresh_Click(sender, e);
                    }
            }

        }

        private void serversList_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-button press in single-select mode marks the coming selection as a
            // context-menu click, so ItemSelectionChanged will not call the owner's OK.
            if (!MultiSelect && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                selectedByRClick = true;
            }
           

            if (e.Clicks > 1 && !MultiSelect)
            {
                //When double click causes item to get checked/uncheck and the root item to get
                //expanded/closed but the subitem gets checked/unchecked, then the root item will
                //be expanded/closed shortly thereafter. This avoids that issue.
                cancelNextCheck = true;
            }
                
        }

        /// <summary>
        /// Turns a check-box change into a connect or disconnect of that server. Connection state
        /// is tracked through the check marks, so checking opens a server and unchecking closes it
        /// (or each open member of a collective). Afterwards the row's columns are refreshed and,
        /// in connected-first sort mode, the list is re-sorted.
        /// </summary>
        private void serversList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Check changes made while items are created or re-sorted are not treated as user
            // actions.
            if (isLoading)
            {
                return;
            }
            
            // A double click flagged in MouseDown has its check change reversed here and the flag
            // consumed.
            if (cancelNextCheck)
            {
                cancelNextCheck = false;
                e.Item.Checked = !e.Item.Checked;
                return;
            }
            
            // The Visual Basic Keyboard class reads modifier state. Without Ctrl or Shift,
            // checking one row deselects the others, so the check also acts as a single selection.
            Microsoft.VisualBasic.Devices.Keyboard keyb = new Microsoft.VisualBasic.Devices.Keyboard();
            if (!keyb.CtrlKeyDown && !keyb.ShiftKeyDown)
            {
                foreach (ListViewItem item in serversList.SelectedItems)
                {
                    if (!item.Name.Equals(e.Item.Name))
                    {
                        item.Selected = false;
                    }
                }
            }

            if (!e.Item.Selected)
            {
                e.Item.Selected =  e.Item.Focused = true; // this will cause connect on selected when OK is pressed on the form.
            }
            // check is enough to select/connect. 
            //  Connetion state is kept track of by checking or unchecking items directly.
           PISDK.Server piSrv = getServerForItem(e.Item.Name, e.Item.Checked);

             // With no server found and no collective restriction, the row is treated as a member
             // or as removed elsewhere: a selected member row in expanded mode is shown regular
             // and nothing is connected.
             if (piSrv == null && ThisCollectiveOnly == null)
             { // not in the list of items - must be collective or it's possible a change was made by another instance of a PISDKDlg
                 PISDK.IPICollective coll = (PISDK.IPICollective)SelectedServer;
                 Boolean isMember = e.Item.Name.Contains(@"\") && (coll == null || coll.IsCollectiveMember);
                 if (e.Item.Selected && ExpandCollectives)
                 {
                     if (isMember)
                         e.Item.Font = new Font(e.Item.Font, FontStyle.Regular);
                 }
                 return;
             }
             

            PISDK.IPICollective collSrv = (PISDK.IPICollective)piSrv;

            Boolean isOpen = piSrv != null && piSrv.Connected;
            Boolean closeMembers = false;
            // A disconnected collective member counts as open when its collective reports open
            // member servers; those members are then closed instead of the server itself.
            if (!isOpen && collSrv != null && collSrv.IsCollectiveMember)
            {
                collSrv = (PISDK.IPICollective)piSrv;
                isOpen = (collSrv.OpenServers.Count > 0);
                closeMembers = isOpen;
            }


            // this will prevent a dlg opening from being impacted when items are checked changed or connected by programmer
            if (isOpen && e.Item.Checked == false)
            {
                // cancelNextCheck is set during the close so the close event handler consumes it
                // instead of unchecking the row a second time.
                cancelNextCheck = true;

                if (!closeMembers)
                {
                    piSrv.Close();
                }
                else
                {
                    foreach (PISDK.Server subSrv in collSrv.OpenServers)
                    {
                        if (subSrv.Connected)
                        {
                            subSrv.Close();
                        }
                    }
                }
                cancelNextCheck = false;
            }
            else if (e.Item.Checked == true && (!(isOpen) || this.ThisCollectiveOnly != null))
            {
                cancelNextCheck = true;
                piSrv = connectToServer(e.Item.Name);
                cancelNextCheck = false;
                if (piSrv == null || !piSrv.Connected)
                    e.Item.Checked = false;
            }

            // Columns such as user and connection time depend on the new state.
            updateColumnData(e.Item);
            if (this.SortMode == PIServerPickList.SrvSortMode.Connected)
            {
                sortSrvList();
            }
        }

        private void serversList_ItemActivate(object sender, EventArgs e)
        {
            // Nothing happens when nothing is selected or the control is hidden, for example on
            // Enter with only a focus rectangle.
            if (serversList.SelectedItems.Count == 0 || this.Visible == false)
                return;
            ListViewItem item = serversList.SelectedItems[0];  // prevents error when user clicks in focus area without selecting but hit Enter key

            // Activation is routed into the selection handler as a selection of this item, so
            // single-select and multi-select share one path.
            serversList_ItemSelectionChanged(sender, new ListViewItemSelectionChangedEventArgs(item, item.Index, true));
        }

        private void serversList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Only selections are handled, not deselections.
            if (e.Item.Selected == false)
                return;
            // A pending cancel is consumed here, so it suppresses exactly one selection event.
            if (this.isLoading || this.cancelNextSelect)
            {
                cancelNextSelect = false;
                return;
            }

            PISDK.Server piSrv = null;
            try
            {
                // The server is resolved with connecting allowed only when both ConnectOnSelect
                // and expanded collectives are on; lookup errors leave piSrv null.
                piSrv = getServerForItem(e.Item.Name, (this.connectOnSelect && this.expandCollectives));
            }
            catch (Exception illegalVal) { }
            

            if (piSrv != null)
            {
                if (connectOnSelect)
                {
                    try
                    {
                        if (e.Item.Selected && !piSrv.Connected)
                        {
                            connectToServer(e.Item.Name);
                        }
                    }
                    catch (Exception unknownserver) { } // just in case
                }

                // A container gets the server object; without one, the status event is raised with
                // the current connection state and errors from its listeners are swallowed.
                if (myContainer != null)
                {
                    myContainer.fireNodeSelected(piSrv, e.Item.Selected);
                }
                else
                {
                    Boolean connected = false;
                    if (piSrv != null)
                        connected = piSrv.Connected;
                    try
                    {
                        fireStatusChanged(piSrv, e.Item.Selected, connected, "");
                    }
                    catch (Exception ex) { }
                }
            }
            else
            { // server is either just added or was removed by someone else
	            // server wasn't found in the PISDK Servers collection
                if (myContainer != null)
                {
                    // An unknown server still reaches the container by name, so it can react to a
                    // server just added or removed elsewhere.
                    myContainer.fireNodeSelected(e.Item.Name, e.Item.Selected);
                }
            }

            // In a single-select drop-down, a left-click selection confirms and closes the form; a
            // right-click does not.
            if (!(MultiSelect) && myOwnerForm != null && !selectedByRClick)
            {
                myOwnerForm.okButton_Click(this, e);
            }
            selectedByRClick = false;
        }

        private void serversList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ColumnHeaderEx col = serversList.Columns[e.Column];
            // Clicks on hidden columns do not sort.
            if (col.Visible)
            {
                // Set the ListViewItemSorter property to a new ListViewItemComparer object.
                if (serversList.ListViewItemSorter == null)
                {
                    // The sorter is created once and kept, so a second click on the same column
                    // finds its SortColumn and reverses the order.
                    serversList.ListViewItemSorter = new ListViewColumnSorter();
                }

                // Determine whether the column is the same as the last column clicked.
                if (e.Column == ((ListViewColumnSorter)serversList.ListViewItemSorter).SortColumn)
                {
                    // Reverse the current sort direction for this column.
                    if (((ListViewColumnSorter)serversList.ListViewItemSorter).Order == System.Windows.Forms.SortOrder.Ascending)
                    {
                        ((ListViewColumnSorter)serversList.ListViewItemSorter).Order = System.Windows.Forms.SortOrder.Descending;
                    }
                    else
                    {
                        ((ListViewColumnSorter)serversList.ListViewItemSorter).Order = System.Windows.Forms.SortOrder.Ascending;
                    }


                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    ((ListViewColumnSorter)serversList.ListViewItemSorter).SortColumn = e.Column;
                    ((ListViewColumnSorter)serversList.ListViewItemSorter).Order = System.Windows.Forms.SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                this.serversList.Sort();
            }
        }

        #endregion

        #region Menu Items

        /// <summary>
        /// Each change of Selected raises ItemSelectionChanged wherever that handler is attached,
        /// so selecting all can connect each server in turn when ConnectOnSelect is on.
        /// </summary>
        internal void mnuItemClearAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in serversList.Items)
            {
                item.Selected = false;
            }
        }

        internal  void mnuItemSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in serversList.Items)
            {
                item.Selected = true;
            }
        }

        internal void mnuItemConnect_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in serversList.SelectedItems)
            {
                // Only disconnected servers are logged in; connected ones are skipped.
                PISDK.Server srv = getServerForItem(item.Name, true);
                if (srv != null && !srv.Connected)
                    connectToServer(item.Name);
            }
        }

        internal void mnuItemDisconnect_Click(object sender, EventArgs e)
        {
            // Each server is closed inside its own try, so one failure is reported without
            // stopping the rest.
            using (new TraceUtils.TraceSection("PIServersList.Disconnect", 1))
            {
                foreach (ListViewItem item in serversList.SelectedItems)
                {
                    try
                    {
                        PISDK.Server srv = getServerForItem(item.Name, true);
                        if (srv != null && srv.Connected)
                            srv.Close();
                    }
                    catch (Exception ex)
                    {
                        reportError("Item Disconnect failed", ex);
                    }
                }
            }
        }

        internal void mnuItemAdd_Click(object sender, EventArgs e)
        {

            if (!this.readOnly) // can't manage servers in read-only list
            {
                ConnectionMgr newPISrv = new ConnectionMgr();
                // The list is refreshed only when the dialog reports a newly added server.
                Boolean isNew = newPISrv.ShowAddServerDlg();
                if (isNew)
                {
                    // Sleep(0) gives up the rest of the time slice before the refresh.
                    System.Threading.Thread.Sleep(0);
                    mnuItemRefresh_Click(this, new System.EventArgs());
                    // After an add, at least two rows exist, so Remove becomes usable again.
                    if (mnuItemAdd.Enabled) // this is the flag denoting it's a pretty list and not the UserCntrl
                        mnuItemRemove.Enabled = true;
                }
            }
        }

        internal void mnuItemRemove_Click(object sender, EventArgs e)
        {  // can't remove last default - and only replicated server can be defined in SDK
            // prompt user
            if (serversList.Items.Count > 1 && !readOnly)
            {
                // Removal needs a writable list with more than one row and a Yes to the
                // confirmation.
                DialogResult result = MessageBox.Show(myOwnerForm, Resources.PL_SRV_REMOVE,
                    Resources.PL_SRVREM_TITLE,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    using (new TraceUtils.TraceSection("PIServersList.Remove", 1))
                    {
                        foreach (ListViewItem item in serversList.SelectedItems)
                        {
                            // Each server leaves both the ListView and the SDK collection; Remove
                            // is disabled once one row or fewer remains, so the last server stays.
                            serversList.Items.RemoveByKey(item.Name);
                            piSDK.Servers.Remove(item.Name);
                            if (serversList.Items.Count <= 1)
                                mnuItemRemove.Enabled = false;
                        }
                    }
                }
            }
        }

        private void mnuItemSetDefault_Click(object sender, EventArgs e)
        {
            try
            {
                // The first selected server becomes the SDK default; srvsEvents_OnNewDefault then
                // records the new name.
                piSDK.Servers.DefaultServer = piSDK.Servers[serversList.SelectedItems[0].Name];
            }
            catch (Exception ex)
            {
                reportError("Default Server failed", ex);
            }
        }

        internal void mnuItemRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                    // Asks the SDK Servers collection to reload its entries through IRefresh2. A
                    // failure is reported, but the list is still cleared and reloaded.
                    IRefresh2 iref = (IRefresh2)piSDK.Servers;
                    iref.RefreshToDepth(0);
            }
            catch (Exception ex)
            {
                reportError("Refresh failed", ex);
            }

            serversList.Items.Clear();
            PIServersList_Load(sender, e);
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog shows the selected server, or the SDK default when nothing resolves, and
            // is read-only when the list is.
            ServerPropertiesDlg srvPropDlg = new ServerPropertiesDlg();
            srvPropDlg.ReadOnly = readOnly;
            if (this.SelectedServer != null)
            {
                srvPropDlg.PIServer = this.SelectedServer;
            } else {
                srvPropDlg.PIServer = piSDK.Servers.DefaultServer;
            }
            srvPropDlg.StartPosition = FormStartPosition.CenterParent;
            srvPropDlg.ShowDialog(this);
        }

        private void mnuItemMemberSetup_Click(object sender, EventArgs e)
        {
           ConnectionMgr newPISrv = new ConnectionMgr();
            newPISrv.ShowMemberSetupDlg(this.SelectedServer, this.readOnly);
        }

        private void optionsTSMenuItem_Click(object sender, EventArgs e)
        {
            GlobalOptionsDlg opts = new GlobalOptionsDlg();
            opts.StartPosition = FormStartPosition.CenterParent;
            opts.ShowDialog(this);
        }

        /// <summary>
        /// Handles a server-open event: finds the row (a collective member maps to its collective's
        /// row), checks it, makes it bold, moves its icon to the connected image, sets a tooltip
        /// and raises the status event unless the row was already shown connected.
        /// </summary>
        private void srvsEvents_OnOpen(PISDK.Server iserver, string userName)
        {
            try
            {
                string srvName = Utility.getNameForServer(iserver);
                ListViewItem item = null;
                try
                {
                    // Items[name] returns null for an unknown key; the catch guards any other
                    // failure.
                    item = serversList.Items[srvName];
                }
                catch (Exception ex) { }

                if (item == null)
                {
                    // A member name such as "Coll\Node2" maps to the collective "Coll", whose
                    // server and row are used instead.
                    if (srvName.IndexOf('\\') > 0)
                    {
                        srvName = srvName.Substring(0, srvName.IndexOf('\\'));
                        iserver = piSDK.Servers[srvName];
                        item = serversList.Items[srvName];
                    }
                    else
                        return; //possible that OnOpen methods sent from other (non-Admin-focused) clients and we don't support seemlessly
                                // synchronizing connection mgmt in this release.
                }

                // A row already checked and bold was already shown connected, so no second event
                // is raised, except for collective members, which always notify.
                Boolean prevState = item.Checked && item.Font.Bold;
                // A pending cancelNextCheck was set by the code that opened the server, so the
                // flag is consumed and the check state left alone.
                if (!cancelNextCheck)
                {
                    if (!item.Checked) // force showing checked
                        item.Checked = true;

                }
                else
                {
                    cancelNextCheck = false;
                }

                PISDK.IPICollective coll = (PISDK.IPICollective)iserver;

                if (prevState && coll.IsCollectiveMember)
                    prevState = false;

                if (!item.Font.Bold)
                {
                    item.Font = new Font(item.Font, FontStyle.Bold);
                    Boolean isFirst = true;
                    // Only the name cell stays bold; the other cells are set to regular.
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        if (!isFirst)
                            subItem.Font = new Font(subItem.Font, FontStyle.Regular);
                        isFirst = false;
                    }

                    // Images come in pairs, and the increment moves to the connected image of the
                    // pair; then the pair is changed to match collective membership. Example:
                    // index 0 for a collective member becomes 1, then 3; index 2 for a non-member
                    // becomes 3, then 1.
                    item.ImageIndex++; // Bring in Bold image
                    if (coll.IsCollectiveMember && item.ImageIndex < 2)
                        item.ImageIndex += 2;
                    else if (!coll.IsCollectiveMember && item.ImageIndex > 1)
                        item.ImageIndex -= 2;
                 }

                // The default entry mirrors the real default server's font and check.
                if (showDefaultServer && srvName.Equals(defServerName, StringComparison.InvariantCultureIgnoreCase))
                {
                    serversList.Items[defServertText].Font = item.Font;
                    serversList.Items[defServertText].Checked = true;
                }

                string altStr = "";
                // altStr receives the short connection text passed on with the status event.
                item.ToolTipText = PIServersList.getServerCxnStatusStr(iserver, false, ref altStr);
                if (this.SortMode == PIServerPickList.SrvSortMode.Connected)
                {
                    sortSrvList();
                }
                        
                if (!prevState)
                { // this keeps exceptions from being thrown when item is selected when this is hit
                    fireStatusChanged((PISDK.Server)iserver, item.Selected, true,
                        altStr, true);
                }
            }
            catch (Exception ex)
            {
                reportError("Server open failed", ex);
            }

        }

        /// <summary>
        /// Handles a server-close event: unchecks the row, restores the regular font and image,
        /// clears the tooltip and raises the status event unless the row was already shown
        /// disconnected.
        /// </summary>
        private void srvsEvents_OnClose(PISDK.Server iserver, string userName)
        {

            try
            {
                string srvName = Utility.getNameForServer(iserver);
                ListViewItem item = serversList.Items[srvName];
                if (item == null)
                {
                    int loc = srvName.IndexOf('\\');
                    // Without expanded collectives, a member close maps to the collective's row;
                    // its Switch Member entry is unchecked. If other members are still open, the
                    // collective stays shown connected and the handler returns.
                    if (!ExpandCollectives && loc > 0)
                    {
                        // it's a member of another collective - get the root (collective) parent
                        item = serversList.Items[srvName.Substring(0, loc)];
                        try
                        {
                            string memberName = srvName.Substring(loc + 1);
                            foreach (ToolStripMenuItem parentItem in this.mnuItemSwitchMember.DropDownItems)
                            {
                                if (parentItem.Text.Equals(memberName))
                                {
                                    parentItem.Checked = false;
                                    break;
                                }
                            }

                            PISDK.Server srv = (PISDK.Server)piSDK.Servers[item.Name];
                            PISDK.IPICollective ipiSrv = (PISDK.IPICollective)srv;
                            if (ipiSrv.OpenServers.Count > 0)
                            {
                                return;
                            }
                        }
                        catch (Exception lostCollectiveRoot) { };
                    }
                    else
                        return; //possible that OnOpen methods sent from other (non-Admin-focused) clients and we don't support seemlessly
                    // synchronizing connection mgmt in this release.
                }

                // A row already unchecked and not bold was already shown disconnected, so no event
                // is raised.
                Boolean prevState = !item.Checked && !item.Font.Bold;
                if (!cancelNextCheck)
                {
                    if (item.Checked)
                        item.Checked = false;
                }
                else
                {
                    cancelNextCheck = false;
                }
                if (item.Font.Bold)
                {
                    item.Font = new Font(item.Font, FontStyle.Regular);
                    // Moves back to the first image of the pair that the open handler advanced.
                    item.ImageIndex--;
                }

                if (showDefaultServer && srvName.Equals(defServerName, StringComparison.InvariantCultureIgnoreCase))
                {
                    serversList.Items[defServertText].Font = item.Font;
                    serversList.Items[defServertText].Checked = false;
                }
                if (this.SortMode == PIServerPickList.SrvSortMode.Connected)
                {
                    sortSrvList();
                }
                item.ToolTipText = "";
                if (!prevState)
                { // this keeps exceptions from being thrown when item is selected when this is hit
                    fireStatusChanged((PISDK.Server)iserver, item.Selected, false,
                        String.Format(Resources.SRV_DISCON_TEXT,iserver.Name), true);
                }
            }
            catch (Exception ex)
            {
                reportError("Server close failed", ex);
            }

        }

        private void srvsEvents_OnAdd(PISDK.Server Server)
        {
            try
            {
                // A new server is appended with the first image and keyed by its name.
                ListViewItem item = serversList.Items.Add(Server.Name, Server.Name,0);
                fireStatusChanged((PISDK.Server)Server, item.Selected, false,
                    String.Format(Resources.SRV_ADD_TEXT, Server.Name), true);
            }
            catch (Exception ex)
            {
                reportError("Server.Add failed", ex);
            }

        }
        private void srvsEvents_OnRemove(PISDK.Server Server)
        {
            // Selection changes caused by removing the row are ignored; the first row is then
            // selected on purpose, and that selection goes through the selection handler.
            cancelNextSelect = true;
            serversList.Items.RemoveByKey(Server.Name);
            if (myContainer != null)
                myContainer.OnServerRemove(Server.Name);
            cancelNextSelect = false;
            serversList.Items[0].Selected = serversList.Items[0].Focused = true; 
            // Raised as a server event with the removed flag set.
            fireStatusChanged((PISDK.Server)Server, false, false,
                String.Format(Resources.SRV_REM_TEXT, Server.Name), true, true);

        }

        private void srvsEvents_OnNewDefault(PISDK.Server Server)
        {
            defServerName = Server.Name;
            fireStatusChanged((PISDK.Server)Server, false, false,
                String.Format(Resources.SRV_NEWDEF_TEXT));
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Returns the current selected servers.
        /// </summary>
        /// <returns></returns>
        private PISDK.Server[] getSelectedServers(Boolean okToReturnFirstInList, Boolean firstOnly)
        {
            ArrayList srvsList;
            try
            {
                srvsList = null;
                foreach (ListViewItem item in serversList.SelectedItems)
                {
                    if (srvsList == null)
                        srvsList = new ArrayList();
                    if (item.Name.Equals(defServertText, StringComparison.InvariantCultureIgnoreCase) ||
                        (item.Text.Equals(defServerName, StringComparison.InvariantCultureIgnoreCase))) // default server can't be corr. with index
                    {
                        if (!srvsList.Contains(defServerName))
                            srvsList.Add(piSDK.Servers[defServerName]);
                    }
                    else
                        srvsList.Add(piSDK.Servers[item.Text]);

                    if (firstOnly)
                        break;
                }
                if (srvsList == null || srvsList.Count == 0)  // assume last selection is first item in list - this is typically default
                {
                    if (serversList.Items.Count > 0)
                    {
                        foreach (ListViewItem item in serversList.Items)
                        {
                            if (item.Selected)
                            {
                                srvsList = new ArrayList();
                                srvsList.Add(piSDK.Servers[item.Text]);
                                break;
                            }
                        }
                        // Example: no selection on a loaded list gives the first row's server; the
                        // default label is translated to defServerName first.
                        if (srvsList == null || srvsList.Count == 0 || (okToReturnFirstInList && !isLoading))
                        {
                            if (srvsList == null)
                                srvsList = new ArrayList();
                            string name = serversList.Items[0].Text;
                            if (name.Equals(defServertText, StringComparison.InvariantCultureIgnoreCase))
                                name = defServerName;
                            if (this.piSDK == null)
                                this.piSDK = new PISDKClass();
                            srvsList.Add(piSDK.Servers[name]);
                        }
                    }

                }
                if (srvsList != null)
                {
                    PISDK.Server[] srvs = new Server[srvsList.Count];
                    for (int k = 0; k < srvsList.Count; k++)
                    {
                        srvs[k] = (Server)srvsList[k];
                    }
                    return srvs;
                }
                else
                {
                    if (this.piSDK == null)
                        this.piSDK = new PISDKClass();
                    Server[] srvs =  { piSDK.Servers.DefaultServer};
                    return srvs;
                }
            }
            catch (Exception e)
            {
                return null;
            }
           
        }

        /// <summary>
        /// this should only be called upon re-firing events upon form construction or in resp. to events changes made by D&D dlg.
        /// </summary>
        private void setSelectedServers(string[] serverNames)
        {
            // A still-unloaded list is loaded before selecting, with isPreLoad set around the
            // load.
            if (isLoading)
            {
                this.isPreLoad = true;
                PIServersList_Load(this, new EventArgs());
                this.isPreLoad = false;
            }

            // When the same number of names is already selected and each one is, nothing changes
            // and no notification is sent.
            if (serverNames != null && serverNames.Length == serversList.SelectedItems.Count)
            {
                Boolean changed = false;
                for (int k = 0; k < serverNames.Length; k++)
                {
                    if (!serversList.SelectedItems.ContainsKey(serverNames[k]))
                        changed = true;
                }
                if (!changed)
                    return;
            }

            foreach (ListViewItem item in serversList.Items)
            {
                ArrayList serverList = new ArrayList(serverNames);
                // Rows not named in serverNames are deselected first.
                if (item.Selected && !serverList.Contains(item.Name))
                {
                    item.Selected = false;
                }
            }
            if (serverNames != null && serverNames.Length > 0)
            {
                foreach (string srvName in serverNames)
                {
                    if (!string.IsNullOrEmpty(srvName))
                    {
                        try
                        {
                            // Items[name] returns null for an unknown key, so reading Selected
                            // throws; during loading the missing name is added as a new row
                            // instead.
                            if (!serversList.Items[srvName].Selected)
                                serversList.Items[srvName].Selected = true;
                        }
                        catch (Exception notFound)
                        {
                            if (isLoading) // for the OnOpen events that fire for cust names such as D&DCustomName\Classic or Advanced.
                            {
                                serversList.Items.Add(srvName, srvName, 0);
                            }
                        }

                        // The container is told about each name; a name not in the SDK collection
                        // (a member identifier) is resolved through getServerForItem in expanded
                        // mode, or passed as the raw name.
                        if (myContainer != null)
                        {
                            try
                            {
                                myContainer.fireNodeSelected(piSDK.Servers[srvName], true);
                            }
                            catch (Exception notFnd) // => was an ID from OnOpen Evnts not CLID of collective member
                            {
                                if (expandCollectives && srvName.Contains(@"\")) // BUG 50629 when CLID is passed
                                {
                                    Object theName = getServerForItem(srvName, false);
                                    if (theName == null)
                                        theName = srvName;
                                    myContainer.fireNodeSelected(theName, true);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This method will sort the server list by the SortMode and if in descending order.
        /// </summary>
        private void sortSrvList()
        {
            // Sorts the list by the current mode and direction. Connected-first mode sorts by
            // text, then rebuilds the list with bold rows ahead of the rest, keeping the sorted
            // order inside each group. Example: sorted [A, B(bold), C, D(bold)] becomes [B, D, A,
            // C].
            if (serversList.Items.Count <= 1)
                return;
            if (this.srvSortMode != PIServerPickList.SrvSortMode.None ||
                this.srvSortDir != PIServerPickList.SrvSortDirection.None)
            {
                // isLoading stays set while rows are removed and re-added, so check and selection
                // handlers ignore those changes; BeginUpdate stops redraws until EndUpdate.
                this.isLoading = true;
                serversList.BeginUpdate();
                if (this.srvSortDir == PIServerPickList.SrvSortDirection.Ascending)
                {
                    this.serversList.Sorting = System.Windows.Forms.SortOrder.Ascending;
                }
                else if (this.srvSortDir == PIServerPickList.SrvSortDirection.Descending)
                {
                    this.serversList.Sorting = System.Windows.Forms.SortOrder.Descending;
                }
                if ( this.srvSortMode == PIServerPickList.SrvSortMode.Connected)
                {
                    serversList.Sort();
                    // we have to group them
                    ListViewItem[] arySrvs = new ListViewItem[serversList.Items.Count];
                    serversList.Items.CopyTo(arySrvs, 0);
                    serversList.Items.Clear();
                    // Sorting is turned off before re-adding, or the ListView would re-sort the
                    // rows and undo the grouping.
                    this.serversList.Sorting = System.Windows.Forms.SortOrder.None;
                    
                    for (int j = 0; j < arySrvs.Length; j++ )
                    {
                        // first connected ones
                        if (arySrvs[j].Font.Bold)
                        {
                            serversList.Items.Add(arySrvs[j]);
                        }
                    }

                    // now the rest
                    for (int j = 0; j < arySrvs.Length; j++)
                    {
                        // add rest
                        if (!arySrvs[j].Font.Bold)
                        {
                            serversList.Items.Add(arySrvs[j]);
                        }
                    }
                }
                else
                {
                    serversList.Sort();
                }
                serversList.EndUpdate();
                isLoading = false;
            }
            else
            {
                // With both mode and direction None, automatic sorting is turned off but the
                // current order is kept.
                serversList.Sorting = System.Windows.Forms.SortOrder.None;
            }
        }



        /// <summary>
        /// This method will do its best to connect to the server by name or discover its name. It takes into account the event context
        /// such as when we cancel a dlg what state we should be in.
        /// </summary>
        private PISDK.Server connectToServer(string srvName)
        {
            PISDK.Server srv = null;
            try
            {
                Boolean wasConnected;
                Boolean isConnected;
                wasConnected = srv != null && srv.Connected;
                srv = getServerForItem(srvName, true);
                isConnected = srv != null && srv.Connected;

                if (wasConnected == isConnected)
                {
                    fireStatusChanged(srv, true, isConnected,
                        String.Format(Resources.SRV_CXN_TEXT, srvName), true);
                }

                if (srv != null && !isConnected)
                {
                    ConnectionMgr cxnMgr = new ConnectionMgr();
                    srv = cxnMgr.Login((PISDK.Server)srv);
                }
            }
            catch (Exception ex)
            {
                reportError("Connection to " + srvName + " failed", ex);
                if (srv != null)
                    fireStatusChanged(srv, false, false,
                        String.Format(Resources.SRV_CXN_FAIL, srvName), true);
            }
            return srv;
        }

        /// <summary>
        /// Shows msg in an error box, adding the exception message when msg is not empty and the
        /// COM error code for COM exceptions.
        /// </summary>
        private void reportError(string msg, Exception ex)
        {
            if (ex != null)
            {
                if (!msg.Equals(string.Empty))
                    msg += " - Exception: " + ex.Message;
                if (ex is System.Runtime.InteropServices.COMException)
                    msg += Resources.PL_EXC_TXT + ((COMException)ex).ErrorCode;
            }
            MessageBox.Show(this, msg, Resources.PL_ERRHDLR_TITLE,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Status change that is not a server event, so the row's columns are not refreshed.
        /// </summary>
        private void fireStatusChanged(PISDK.Server node, Boolean selected, Boolean connected, string status)
        {
            fireStatusChanged(node, selected, connected, status, false);
        }

        private void fireStatusChanged(PISDK.Server node, Boolean selected, Boolean connected, string status,
            Boolean isServerEvent)
        {
            // Forwards with the server-event flag true and the removed flag false.
            fireStatusChanged(node, selected, connected, status, true, false);
        }
        private void fireStatusChanged(PISDK.Server node, Boolean selected, Boolean connected, string status, 
            Boolean isServerEvent, Boolean isRemoved)
        {
            // The event is raised only when it has listeners and cancelServerEvent is clear.
            if (statusChangedEvent != null)
            {
                if (cancelServerEvent)
                {
                    return;
                }
                NodeStatusChangedEventArgs args = new NodeStatusChangedEventArgs(node, selected, connected, isRemoved, status);
                statusChangedEvent(this, args);
            }
            // Column data is refreshed only when extra columns exist, looking up the row by the
            // server's name.
            if (serversList.Columns.Count > 1)
            {
                if (isServerEvent)
                {
                    ListViewItem item = serversList.Items[node.Name];
                    updateColumnData(item);
                }
            }
        }

        private void updateAllServerColumns()
        {

            // Refreshes the column data of every row.
            foreach (ListViewItem item in serversList.Items)
            {
                ListViewItem lstItem = serversList.Items[item.Name];
                updateColumnData(lstItem);
            }
        }

        /// <summary>
        /// Fills a row's subitems from the visible extra columns, choosing the value by column
        /// name. Subitems hold only visible columns: with Version and User visible, Version goes to
        /// subitem 1 and User to 2. Connection-dependent values are empty for a disconnected
        /// server.
        /// </summary>
        private void updateColumnData(ListViewItem server)
        {
            // Member rows of expanded collectives are skipped.
            if (expandCollectives && server.Name.Contains(@"\"))
            {
                return;
            }
            PISDK.Server srv = piSDK.Servers[server.Name];
            string value = "";
            IPHostEntry hostEnt;
            int subItem = 1;
            for (int k = 1; k < serversList.Columns.ColumnCount; k++)
            {
                ColumnHeaderEx column =  serversList.Columns[k];
                if (column.Visible)
                {
                    // "---" stays when the column name matches no case or a lookup fails.
                    value = "---";
                    try
                    {
                        string columnName = column.Name.ToLowerInvariant();
                        switch (columnName)
                        {
                            case "user":
                                value = (srv.Connected) ? srv.CurrentUser : "";
                                break;
                            case "since":
                                value = (srv.Connected) ? srv.LastConnectedTime.ToString() : "";
                                break;
                            case "version":
                                value = (srv.Connected) ? srv.ServerVersion.Version : "";
                                break;
                            case "ipaddress":
                                try
                                {
                                    PISDK.IPICollective sub = (PISDK.IPICollective)srv;
                                    // The address is the first one DNS returns for the server's
                                    // path; a failed lookup keeps "---".
                                    hostEnt = Dns.GetHostEntry(srv.Path);
                                    value = hostEnt.AddressList[0].ToString();
                                }
                                catch(Exception srvDown) {}
                                break;
                            case "osversion":
                                value = (srv.Connected) ? srv.ServerVersion.OSName + " " + srv.ServerVersion.OSVersion : "";
                                break;
                            // Only collectives have a description; for other servers the error is
                            // caught and "---" stays.
                            case "description":
                                if (srv.Connected)
                                {
                                    PISDK.IPICollective sub = (PISDK.IPICollective)srv;
                                    try
                                    {
                                        value = sub.CollectiveDescription;
                                    }
                                    catch (Exception xyz)
                                    {
                                        // not a collective
                                    }
                                }
                                break;

                        }
                        // A column read without error resets lastSrvInError, so a later failure of
                        // the same server is reported again.
                        lastSrvInError = "";
                    }
                    catch (Exception except)
                    {
                        // Only the first failure per server is reported, as a status event naming
                        // the column.
                        if (!lastSrvInError.Equals(srv.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            lastSrvInError = srv.Name;
                            fireStatusChanged(
                                (PISDK.Server)srv, true, srv.Connected,
                                    string.Format(Resources.SRVLST_COL_UPD_FAIL, column.Name, (srv.Name + " - " + except.Message))
                             );
                        }
                    }
                    // Missing subitems are added; existing ones are overwritten in place.
                    if (server.SubItems.Count <= subItem)
                    {
                        server.SubItems.Add(value);
                    }
                    else
                    {
                        server.SubItems[subItem].Text = value;
                    }
                    subItem++;
                }



            }


        }

        /// <summary>
        /// Reports whether the SDK registry dirty count differs from the last value seen and stores
        /// the new count. The first call returns true when the count is non-zero; errors return
        /// false.
        /// </summary>
        internal static bool hasSDKRegistryChanged()
        {
            try
            {
                int nCount = 0;
                _sdkRegistryClass.GetRegDirtyStatus(out nCount);

                bool val = (nCount != _lastSDKRegistryEventCount);
                _lastSDKRegistryEventCount = nCount;

                return val;
            }
            catch (Exception e)
            {
            }
            return false;
        }

        /// <summary>
        /// Builds connection text for a server. A disconnected server gives the disconnected text.
        /// Otherwise user, trust and service-account names are read; altString always receives the
        /// short text.
        /// </summary>
        internal static string getServerCxnStatusStr(PISDK.Server piSrv, Boolean getUserString, ref string altString)
        {
            if (piSrv.Connected == false)
            {
                return String.Format(Resources.SRV_DISCON_TEXT, piSrv.Name);
            }
            
            Boolean trustConn;

            ArrayList names = Utility.getUserAndTrustNamesForOpenServer(piSrv, out trustConn);
            string userName = (string)names[0];
            string trustName = (string)names[1];
            string serviceAcctName = (string)names[2];

            altString = String.Format(Resources.STD_CXN_TEXT3, piSrv.Name, userName);
            // When trustConn is false the trust name is part of the text, with the service account
            // added only when it is non-empty; when it is true the user string is empty and the
            // full text omits the trust.
            if (!trustConn)
            {
                if (getUserString)
                {
                    if (serviceAcctName == "")
                        return string.Format(Resources.STD_CXN_TEXTALT, trustName, userName);
                    else
                        return string.Format(Resources.STD_CXN_TEXTALT1, trustName, userName, serviceAcctName);
                }
                else
                {
                    return string.Format(Resources.STD_CXN_TEXT2, piSrv.Name, trustName, userName, piSrv.LastConnectedTime);
                }
            }
            else
            {
                if (getUserString)
                    return "";
                else
                    return string.Format(Resources.STD_CXN_TEXT, piSrv.Name, userName, piSrv.LastConnectedTime);
                    

            }


        }

        #endregion




    }
}
