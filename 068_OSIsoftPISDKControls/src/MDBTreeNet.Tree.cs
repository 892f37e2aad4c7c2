/*
 * Shows PI module databases as a tree in a COM-visible user control. ServerNames sets the root
 * servers. Expanding a node asks the ModuleDB driver to load its children. A right click reuses or
 * builds a context menu for that kind of node, and its entries run driver actions or a few tree
 * commands. The host can take over expanding, menus and menu entries through events whose Handled
 * flag stops the default behavior, and it receives errors through Error. A two-second timer drains
 * the servers' module-database events from the SDK wrapper and passes them to the driver while
 * auto-refresh is on and servers are set. Most option properties only store a flag; those that
 * touch the SDK wrapper, the driver or the timer act at once.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PISDK;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Positions of the entries of the tree's common context menu (servers, the modules, aliases
	/// and alias nodes), as the nodes' setMenuItems address them.
	/// </summary>
	internal enum MDBTreeContext
	{
		/// <summary>
		/// Each value is the position of an entry in the default menu built by menuFor. For
		/// example, TREE_DELETE = 3 is the fourth label/tag pair, "Delete", and TREE_PASTE_SPECIAL
		/// = 7 is "Paste All".
		/// </summary>
		TREE_ADD_NEW = 0,
		TREE_EDIT = 1,
		TREE_PROPERTIES = 2,
		TREE_DELETE = 3,
		TREE_CUT = 4,
		TREE_COPY = 5,
		TREE_PASTE = 6,
		TREE_PASTE_SPECIAL = 7,
		TREE_HIDE_ITEMS = 8
	}

	/// <summary>
	/// The module-database tree: the servers named by ServerNames as roots, their module databases
	/// (modules, PI units, aliases, properties, heading sets) below them, loaded as nodes expand.
	/// Each kind of node has its context menu; the node enables its entries (setMenuItems) and the
	/// entries run the module-database driver (ModuleDB). Servers' module-database events refresh
	/// the nodes they name unless DisableAutoRefresh is set.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("6A1E5F3C-57A2-4B86-9C4E-2C2D5F0B7A91")]
	public class MDBTreeNet : UserControl
	{
		// Custom entries of the menus (beside the MDBModifyTypes actions).
		private const string CmdValues = "values";
		/// <summary>
		/// menuItem_Click matches these commands by string equality against the entry's Tag.
		/// </summary>
		private const string CmdParents = "parents";
		private const string CmdParent = "parent";
		private const string CmdRefresh = "refresh";
		private const string CmdHide = "hide";

		private TreeView moduleTree;
		private ImageList nodeImages;
		private Timer eventTimer;
		private SDKInterface sdk;
		private ModuleDB dbDriver;
		/// <summary>
		/// Context menus by node type, built once by menuFor and reused for every later right click
		/// on a node of that type.
		/// </summary>
		private Hashtable menus = new Hashtable();
		/// <summary>
		/// Keyed by node UID; selecting a node in the tree replaces its contents with that single
		/// node.
		/// </summary>
		private SortedList selectedNodes = new Selection();

		/// <summary>The selected nodes by UID; its Values are a copy, so a loop over them may take nodes out of the selection.</summary>
		private sealed class Selection : SortedList
		{
			public override ICollection Values
			{
				get { return new ArrayList(base.Values); }
			}
		}

		/// <summary>
		/// Handed to each node's setMenuItems together with its menu when a context menu is opened.
		/// </summary>
		internal SortedList selectBuffer = new SortedList();
		internal DragDropData dragSource;
		internal ValueDialog versionEditor;
		internal string[] serverList = new string[0];

		private PITime queryDate;
		private bool viewOnly;
		private bool showVersionedView;
		private bool disableAliases;
		private bool disableProperties;
		private bool showPIUnitsOnly;
		private bool disableHeadings;
		private bool disableOSIConf;
		private bool showDataValues;
		private bool autoExpandData;
		private bool useUpdateThreads;
		private bool disableAutoRefresh;
		private bool confirmDelete = true;
		private CBTextType cbTextFormat = CBTextType.CBTEXT_PATHS;
		private string helpNamespace = "";

		#region Events
		public event ErrorEventHandler Error;
		public event RefreshEventHandler RefreshDone;
		public event NodeSelectedEventHandler NodeSelected;
		public event NodeExpandingEventHandler NodeExpanding;
		public event MenuSelectedEventHandler MenuSelected;
		public event MenuItemSelectedEventHandler MenuItemSelected;
		#endregion

		public MDBTreeNet()
		{
			nodeImages = new ImageList();
			// Adds one blank 16-by-16 bitmap for each node image value except IMG_NONE, so the
			// list holds one entry fewer than the enum has values.
			foreach (MDBNodeImages image in Enum.GetValues(typeof(MDBNodeImages)))
			{
				if (image != MDBNodeImages.IMG_NONE)
					nodeImages.Images.Add(new Bitmap(16, 16));
			}
			moduleTree = new TreeView();
			moduleTree.Dock = DockStyle.Fill;
			moduleTree.ImageList = nodeImages;
			moduleTree.HideSelection = false;
			moduleTree.LabelEdit = false;
			moduleTree.BeforeExpand += new TreeViewCancelEventHandler(moduleTree_BeforeExpand);
			moduleTree.AfterSelect += new TreeViewEventHandler(moduleTree_AfterSelect);
			moduleTree.NodeMouseClick += new TreeNodeMouseClickEventHandler(moduleTree_NodeMouseClick);
			moduleTree.AfterLabelEdit += new NodeLabelEditEventHandler(moduleTree_AfterLabelEdit);
			Controls.Add(moduleTree);
			Size = new Size(250, 300);

			sdk = new SDKInterface(null);
			// The driver gets this control, the tree view and the SDK wrapper. The value dialog is
			// created up front, and showValuesView makes a new one if it has been disposed.
			dbDriver = new ModuleDB(this, moduleTree, sdk);
			versionEditor = new ValueDialog(this);

			// The timer is created disabled; it starts only when ServerNames or DisableAutoRefresh
			// turns it on.
			eventTimer = new Timer();
			eventTimer.Interval = 2000;
			eventTimer.Tick += new EventHandler(eventTimer_Tick);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is disposed first, so no tick polls the SDK wrapper after its events
				// are unsubscribed.
				eventTimer.Dispose();
				sdk.unSubscribeEvents();
				dbDriver.Dispose();
				versionEditor.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties
		[Description("Gets or sets the servers shown as the roots of the tree")]
		public string[] ServerNames
		{
			get { return serverList; }
			set
			{
				// A null list becomes an empty array, which also keeps the timer off.
				serverList = value ?? new string[0];
				dbDriver.reset(serverList, true);
				// Polling runs only with at least one server and auto-refresh on; the
				// DisableAutoRefresh setter applies the same rule.
				eventTimer.Enabled = !disableAutoRefresh && serverList.Length > 0;
			}
		}

		[Description("Gets the node selected (null if none)")]
		public IMDBNode SelectedNode
		{
			get { return moduleTree.SelectedNode as IMDBNode; }
		}

		internal SortedList SelectedNodes
		{
			get { return selectedNodes; }
		}

		[Description("Gets or sets the date the module versions shown are valid at (null: the current ones)")]
		public PITime QueryDate
		{
			get { return queryDate; }
			set
			{
				queryDate = value;
				// The SDK wrapper gets the date before the refresh, so the refresh reads the
				// module versions valid at that date. Unlike refreshTree, this path raises no
				// RefreshDone.
				sdk.setMDBQueryDate(value);
				dbDriver.refreshTree();
			}
		}

		[DefaultValue(false)]
		public bool UseServerTime
		{
			get { return sdk.UseServerTime; }
			set { sdk.UseServerTime = value; }
		}

		[DefaultValue("")]
		public string HelpNamespace
		{
			get { return helpNamespace; }
			set { helpNamespace = value; }
		}

		[DefaultValue(false), Description("Nothing may be changed")]
		public bool ViewOnly
		{
			get { return viewOnly; }
			set { viewOnly = value; }
		}

		[DefaultValue(false)]
		public bool ShowVersionedView
		{
			get { return showVersionedView; }
			set { showVersionedView = value; }
		}

		[DefaultValue(false)]
		public bool DisableAliases
		{
			get { return disableAliases; }
			set { disableAliases = value; }
		}

		[DefaultValue(false)]
		public bool DisableProperties
		{
			get { return disableProperties; }
			set { disableProperties = value; }
		}

		[DefaultValue(false)]
		public bool ShowPIUnitsOnly
		{
			get { return showPIUnitsOnly; }
			set { showPIUnitsOnly = value; }
		}

		[DefaultValue(false)]
		public bool DisableHeadings
		{
			get { return disableHeadings; }
			set { disableHeadings = value; }
		}

		[DefaultValue(false)]
		public bool DisableOSIConf
		{
			get { return disableOSIConf; }
			set { disableOSIConf = value; }
		}

		[DefaultValue(false)]
		public bool ShowDataValues
		{
			get { return showDataValues; }
			set { showDataValues = value; }
		}

		[DefaultValue(false)]
		public bool AutoExpandData
		{
			get { return autoExpandData; }
			set { autoExpandData = value; }
		}

		[DefaultValue(false)]
		public bool UseUpdateThreads
		{
			get { return useUpdateThreads; }
			set { useUpdateThreads = value; }
		}

		[DefaultValue(false), Description("The servers' module-database events do not refresh the tree")]
		public bool DisableAutoRefresh
		{
			get { return disableAutoRefresh; }
			set
			{
				disableAutoRefresh = value;
				eventTimer.Enabled = !value && serverList.Length > 0;
			}
		}

		[DefaultValue(false)]
		public bool ExpandCollectives
		{
			get { return sdk.ExpandCollectives; }
			set { sdk.ExpandCollectives = value; }
		}

		[DefaultValue(true)]
		public bool ConfirmDelete
		{
			get { return confirmDelete; }
			set { confirmDelete = value; }
		}

		[Description("What a copy puts on the clipboard as text: names, paths or persistence strings")]
		public CBTextType CBTextFormat
		{
			get { return cbTextFormat; }
			set { cbTextFormat = value; }
		}
		#endregion

		#region Methods
		/// <summary>Reads every expanded node again.</summary>
		public void refreshTree()
		{
			dbDriver.refreshTree();
			// RefreshDone carries the node selected after the refresh, which may be null.
			if (RefreshDone != null)
				RefreshDone(this, new MDBBaseEventArgs(SelectedNode));
		}

		/// <summary>
		/// Opens the tree down to a module, "\\server\module\child", and selects it. Returns 0, or
		/// -1 when the path is not found.
		/// </summary>
		public int locateModule(string path)
		{
			ITvwNode node = dbDriver.getModuleByPath(path, true);
			TreeNode treeNode = node as TreeNode;
			// Gives -1 for a path not found or for a node that is not part of this control's tree
			// view; otherwise the node is selected and scrolled into view.
			if (treeNode == null || treeNode.TreeView != moduleTree)
				return -1;
			moduleTree.SelectedNode = treeNode;
			treeNode.EnsureVisible();
			return 0;
		}

		/// <summary>Runs a module-database action on the node selected (as its context menu does).</summary>
		internal int invokeDBModify(MDBModifyTypes action)
		{
			return dbDriver.invokeDBModify(action);
		}

		/// <summary>Shows the values view (versions, children, properties) of a module node.</summary>
		internal void showValuesView(ModuleNode mod)
		{
			// A modeless form is disposed when it is closed, so a closed values dialog is replaced
			// by a new one. An open one gets the new module and is brought forward instead of
			// being opened twice.
			if (versionEditor.IsDisposed)
				versionEditor = new ValueDialog(this);
			versionEditor.setModule(mod, dbDriver);
			if (!versionEditor.Visible)
				versionEditor.Show(this);
			versionEditor.BringToFront();
		}

		/// <summary>Reports an error of the tree to the host (Error event).</summary>
		internal void fireErrorEvent(object sender, string errMsg, int priority)
		{
			if (Error != null)
				Error(sender, new ErrorEventArgs(errMsg, priority));
		}
		#endregion

		#region Tree handling
		private void moduleTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			ITvwNode node = e.Node as ITvwNode;
			if (node == null)
				return;
			// A host handler that sets Handled cancels the expansion, and the driver then loads
			// nothing for the node.
			if (NodeExpanding != null)
			{
				MDBBaseEventArgs args = new MDBBaseEventArgs((IMDBNode)node);
				NodeExpanding(this, args);
				if (args.Handled)
				{
					e.Cancel = true;
					return;
				}
			}
			dbDriver.expandNode(node);
		}

		private void moduleTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ITvwNode node = e.Node as ITvwNode;
			// Selection is always a single node here: the list is cleared and the new node is
			// stored under its UID.
			selectedNodes.Clear();
			if (node != null)
				selectedNodes[node.getUID(false)] = node;
			if (NodeSelected != null && node != null)
				NodeSelected(this, new NodeSelectedEventArgs((IMDBNode)node, 0, false));
		}

		private void moduleTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right || !(e.Node is ITvwNode))
				return;
			// The clicked node is selected first because the menu entries act on the tree's
			// selected node, not on the node that was clicked.
			moduleTree.SelectedNode = e.Node;
			ITvwNode node = (ITvwNode)e.Node;
			// The node enables or disables entries of its type's cached menu by position; a null
			// menu means no menu is shown for it.
			ContextMenu menu = node.setMenuItems(menuFor(node.getNodeType()), selectBuffer);
			if (menu == null)
				return;
			if (viewOnly)
			{
				// The &= keeps disabled any entry the node already disabled. Of the
				// module-database actions, only Copy and Edit stay enabled; entries with other
				// tags keep their state.
				foreach (MenuItem item in menu.MenuItems)
					item.Enabled &= !(item.Tag is MDBModifyTypes) || (MDBModifyTypes)item.Tag == MDBModifyTypes.MDBACT_COPY || (MDBModifyTypes)item.Tag == MDBModifyTypes.MDBACT_EDIT;
			}
			// A host that handles MenuSelected shows its own menu, or none, instead of this one.
			if (MenuSelected != null)
			{
				MenuSelectedEventArgs args = new MenuSelectedEventArgs((IMDBNode)node, menu);
				MenuSelected(this, args);
				if (args.Handled)
					return;
			}
			menu.Show(moduleTree, e.Location);
		}

		private void moduleTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Label editing is switched back off at once, so only the Rename entry can start
			// another edit.
			moduleTree.LabelEdit = false;
			// A null label means the edit ended without a change, and an empty one is refused;
			// both cancel the edit.
			if (e.Label == null || e.Label.Length == 0)
			{
				e.CancelEdit = true;
				return;
			}
			e.Node.Text = e.Label;
			// The new text is put on the node before the rename action runs; a negative result
			// from the driver cancels the edit.
			if (0 > dbDriver.invokeDBModify(MDBModifyTypes.MDBACT_RENAME))
				e.CancelEdit = true;
		}

		private void menuItem_Click(object sender, EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			ITvwNode node = moduleTree.SelectedNode as ITvwNode;
			if (node == null)
				return;
			if (MenuItemSelected != null)
			{
				MenuItemSelectedEventArgs args = new MenuItemSelectedEventArgs((IMDBNode)node, (ContextMenu)item.Parent, item);
				MenuItemSelected(this, args);
				if (args.Handled)
					return;
			}
			try
			{
				// Dispatches entries by the type of their Tag. A node type creates a new node of
				// that type. A modify action runs on the driver, except Rename, which starts a
				// label edit that moduleTree_AfterLabelEdit finishes. A string is one of the
				// custom commands.
				if (item.Tag is MDBNodeTypes)
					dbDriver.invokeDBModify(MDBModifyTypes.MDBACT_NEW, (MDBNodeTypes)item.Tag);
				else if (item.Tag is MDBModifyTypes)
				{
					MDBModifyTypes action = (MDBModifyTypes)item.Tag;
					if (action == MDBModifyTypes.MDBACT_RENAME)
					{
						moduleTree.LabelEdit = true;
						((TreeNode)node).BeginEdit();
					}
					else
						dbDriver.invokeDBModify(action);
				}
				else if (CmdValues.Equals(item.Tag) && node is ModuleNode)
					showValuesView((ModuleNode)node);
				else if (CmdParents.Equals(item.Tag) && node is ModuleNode)
				{
					ParentEditDlg dlg = new ParentEditDlg();
					dlg.EditModule = (ModuleNode)node;
					// The parents dialog is view-only when the whole tree is view-only or when the
					// node can't be written.
					dlg.IsViewOnly = viewOnly || !node.isWriteable();
					dlg.ConfirmDelete = confirmDelete;
					dlg.ShowDialog(this);
				}
				else if (CmdParent.Equals(item.Tag) && ((TreeNode)node).Parent != null)
					moduleTree.SelectedNode = ((TreeNode)node).Parent;
				else if (CmdHide.Equals(item.Tag))
					((TreeNode)node).Collapse();
				else if (CmdRefresh.Equals(item.Tag))
					refreshTree();
			}
			catch (Exception ex)
			{
				// Any exception from an action goes to the host as an Error event with priority 0
				// instead of propagating.
				fireErrorEvent(this, ex.Message, 0);
			}
		}

		/// <summary>The context menu of a kind of node; its entries sit where that node's setMenuItems expects them.</summary>
		private ContextMenu menuFor(MDBNodeTypes type)
		{
			// A menu already built for this type is returned as it is, with the enabled state it
			// was left in.
			ContextMenu menu = (ContextMenu)menus[type];
			if (menu != null)
				return menu;
			object[] items;
			switch (type)
			{
				case MDBNodeTypes.N_MODULE:
				case MDBNodeTypes.N_PIUNIT:
					items = new object[] { "New Module...", MDBNodeTypes.N_MODULE, "Properties...", MDBModifyTypes.MDBACT_EDIT, "Delete", MDBModifyTypes.MDBACT_DEL,
						"Copy", MDBModifyTypes.MDBACT_COPY, "Paste", MDBModifyTypes.MDBACT_PASTE, "Paste Values Tree", MDBModifyTypes.MDBACT_PASTE_VALUES_TREE,
						"Paste Values", MDBModifyTypes.MDBACT_PASTE_VALUES, "Paste All", MDBModifyTypes.MDBACT_PASTE_ALL, "Paste Link", MDBModifyTypes.MDBACT_LINK,
						"-", null, "Cut", MDBModifyTypes.MDBACT_CUT, "Remove Link", MDBModifyTypes.MDBACT_DEL_LINK, "Rename", MDBModifyTypes.MDBACT_RENAME,
						"-", null, "Parents...", CmdParents, "Select Parent", CmdParent, "-", null, "Collapse", CmdHide, "Refresh", CmdRefresh,
						"Values...", CmdValues };
					break;
				case MDBNodeTypes.N_HEADING:
					items = new object[] { "Properties...", MDBModifyTypes.MDBACT_EDIT, "Copy", MDBModifyTypes.MDBACT_COPY, "-", null,
						"Cut", MDBModifyTypes.MDBACT_CUT, "Delete", MDBModifyTypes.MDBACT_DEL };
					break;
				case MDBNodeTypes.N_HEADINGSET:
				case MDBNodeTypes.N_HEADINGSETS:
					items = new object[] { "New...", type == MDBNodeTypes.N_HEADINGSET ? MDBNodeTypes.N_HEADING : MDBNodeTypes.N_HEADINGSET,
						"Copy", MDBModifyTypes.MDBACT_COPY, "Delete", MDBModifyTypes.MDBACT_DEL, "-", null, "Paste", MDBModifyTypes.MDBACT_PASTE,
						"-", null, "Edit...", MDBModifyTypes.MDBACT_EDIT };
					break;
				case MDBNodeTypes.N_PROPERTY:
					items = new object[] { "Properties...", MDBModifyTypes.MDBACT_EDIT, "New Property...", MDBNodeTypes.N_PROPERTY, "Copy", MDBModifyTypes.MDBACT_COPY,
						"-", null, "Paste", MDBModifyTypes.MDBACT_PASTE, "Paste All", MDBModifyTypes.MDBACT_PASTE_ALL, "-", null,
						"Delete", MDBModifyTypes.MDBACT_DEL, "Cut", MDBModifyTypes.MDBACT_CUT };
					break;
				case MDBNodeTypes.N_PROPERTIES:
					items = new object[] { "New Property...", MDBNodeTypes.N_PROPERTY, "-", null, "Copy", MDBModifyTypes.MDBACT_COPY, "-", null,
						"Paste", MDBModifyTypes.MDBACT_PASTE, "-", null, "Delete", MDBModifyTypes.MDBACT_DEL };
					break;
				default:
					// Servers, the modules node, aliases and an alias: the entries of MDBTreeContext.
					items = new object[] { "New...", type == MDBNodeTypes.N_ALIASES || type == MDBNodeTypes.N_ALIAS ? MDBNodeTypes.N_ALIAS : MDBNodeTypes.N_MODULE,
						"Edit...", MDBModifyTypes.MDBACT_EDIT, "Properties...", MDBModifyTypes.MDBACT_EDIT, "Delete", MDBModifyTypes.MDBACT_DEL,
						"Cut", MDBModifyTypes.MDBACT_CUT, "Copy", MDBModifyTypes.MDBACT_COPY, "Paste", MDBModifyTypes.MDBACT_PASTE,
						"Paste All", MDBModifyTypes.MDBACT_PASTE_ALL, "Collapse", CmdHide, "Refresh", CmdRefresh };
					break;
			}
			menu = new ContextMenu();
			// items holds label/tag pairs, so entry i/2 gets label items[i] and tag items[i+1]. A
			// "-" label with a null tag becomes a separator with no click handler.
			for (int i = 0; i < items.Length; i += 2)
			{
				MenuItem item = new MenuItem((string)items[i]);
				item.Tag = items[i + 1];
				if (item.Tag != null)
					item.Click += new EventHandler(menuItem_Click);
				menu.MenuItems.Add(item);
			}
			// Menus are cached by type, so N_MODULE and N_PIUNIT each get their own menu even
			// though their entries are the same.
			menus[type] = menu;
			return menu;
		}

		/// <summary>Takes the servers' module-database events and refreshes the nodes they name.</summary>
		private void eventTimer_Tick(object sender, EventArgs e)
		{
			bool more = true;
			// Takes at most 100 events per two-second tick. The loop also ends when the wrapper
			// reports no more events or returns null; objects that are not events are skipped.
			for (int i = 0; more && i < 100; i++)
			{
				Server server;
				object evt = sdk.getNextEvent(out more, out server);
				if (evt is PIEventObject)
					dbDriver.handleDBEvent((PIEventObject)evt, server);
				else if (evt == null)
					break;
			}
		}
		#endregion
	}
}
