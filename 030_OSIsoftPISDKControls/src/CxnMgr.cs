using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;
using PITimeServer;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Server Manager Console, control is used on the PIconsole page
	/// </summary>
	internal sealed partial class CxnMgr : UserControl, IMenuItemProvider
	{

		/// <summary>
		/// Filled in Load; Dispose releases it with Marshal.ReleaseComObject and sets it back to
		/// null.
		/// </summary>
		PISDK.Servers srvs = null;

		/// <summary>
		/// </summary>
		public CxnMgr()
		{
          

			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

		}

		public Version AssemblyVersion
		{
			// Reports the version of the assembly that contains this control.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		/// <summary>
		/// This event is fired when a status of a node changes, ie. Selected, Connected and such
		/// </summary>
		[Description("This event is fired when a status of a node changes, ie. Selected, Connected and such")]
		public event NodeStatusChangedEvent statusChangedEvent;

		#region IMenuItemProvider Members

		/// <summary>
		/// </summary>
		/// <returns>Returns the Main Menu associated with the control</returns>
		public ToolStripMenuItem GetMenuItems()
		{
			ToolStripMenuItem mnuItem = piServersList1.GetMenuItems();
			ToolStripItem[] items = new ToolStripItem[mnuItem.DropDownItems.Count];
			mnuItem.DropDownItems.CopyTo(items, 0);
			foreach (ToolStripItem item in items)
				mnuItem.DropDownItems.Add(item);
            
			return mnuItem;
		}

		private void aliasesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AliasesMaintenance af = new AliasesMaintenance();
			// The dialog inherits this control's read-only mode.
			af.ReadOnly = ReadOnly;
			af.ShowDialog(this);
		}


		/// <summary>
		/// </summary>
		/// <param name="selectedItem">Selects menu item from the given menu</param>
		public void MenuItemSelect(MenuItemType selectedItem)
		{
			// Each action is forwarded to the list's own menu handler with this control as sender;
			// other values do nothing.
			switch (selectedItem)
			{
				case MenuItemType.AddServer:
					piServersList1.mnuItemAdd_Click(this, new EventArgs());
					break;
				case MenuItemType.RemoveServer:
					piServersList1.mnuItemRemove_Click(this, new EventArgs());
					break;
				case MenuItemType.Refresh:
					piServersList1.mnuItemRefresh_Click(this, new EventArgs());
					break;
				case MenuItemType.Connect:
					piServersList1.mnuItemConnect_Click(this, new EventArgs());
					break;
				case MenuItemType.Disconnect:
					piServersList1.mnuItemDisconnect_Click(this, new EventArgs());
					break;
                case MenuItemType.ConnectAs:
					piServersList1.mnuItemConnectAs_Click(this, new EventArgs());
					break;
			}
		}

		/// <summary>
		/// Enumerator for all the items on the menu
		/// </summary>
		public enum MenuItemType
		{
			/// <summary>
			/// Connect to selected server(s)
			/// </summary>
			Connect,

            /// <summary>
            /// Connect as User...
            /// </summary>
            ConnectAs,

            /// <summary>
            /// Disconnect
            /// </summary>
			Disconnect,

            /// <summary>
            /// Add Server
            /// </summary>
			AddServer,

            /// <summary>
            /// Remove Server
            /// </summary>
			RemoveServer,

            /// <summary>
            /// Refresh
            /// </summary>
			Refresh

		}

		#endregion

		/// <summary>
		/// Sets ReadOnly mode
		/// </summary>
		[Description("Sets ReadOnly mode"), DefaultValue(false)]
		public bool ReadOnly
		{
			get { return piServersList1.ReadOnly; }
			// Display properties pass straight through to the inner list, which holds their state.
			set { piServersList1.ReadOnly = value; }
		}

		/// <summary>
		/// Show item checkboxes
		/// </summary>
		[Description("Show item checkboxes"), DefaultValue(true)]
		public bool ShowCheckBoxes
		{
			get { return piServersList1.ShowCheckBoxes; }
			set { piServersList1.ShowCheckBoxes = value; }
		}

		/// <summary>
		/// Show image/icon for each item
		/// </summary>
		[Description("Show image/icon for each item"), DefaultValue(true)]
		public bool ShowImages
		{
			get { return piServersList1.ShowIcons;  }
			set { piServersList1.ShowIcons = value; }
		}

		/// <summary>
		/// Show item tooltips
		/// </summary>
		[Description("Show item tooltips"), DefaultValue(true)]
		public bool ShowToolTips
		{
			get { return piServersList1.ShowToolTips; }
			set { piServersList1.ShowToolTips = value; }
		}

		/// <summary>
		/// </summary>
		public int SelectedCount
		{
			get { return piServersList1.SelectedCount; }
		}

		/// <summary>
		/// </summary>
		public int ConnectedCount
		{
			get { return piServersList1.ConnectedCount; }
		}

		/// <summary>
		/// </summary>
		public PISDK.Server SelectedServer
		{
			get { return piServersList1.SelectedServer; }
		}



	    /// <summary>
	    /// Show member of one Collective only
	    /// </summary>
	    [Description("Show member of one Collective only"), DefaultValue(false)]
		internal PISDK.Server SingleCollectiveMode
		{
			get { return piServersList1.ThisCollectiveOnly; }
			set { piServersList1.ThisCollectiveOnly = value; }
		}

	    /// <summary>
	    /// Collective Connection Preference
	    /// </summary>
	    [Description("Collective Connection Preference"), DefaultValue("ANY")]
	    public string ConnectionPreference
	    {
            get
            {
                // Once disposed, access throws ObjectDisposedException named after this control
                // instead of reaching the inner list.
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                return piServersList1.ConnectionPreference;
            }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                piServersList1.ConnectionPreference = value;
            }
	    }

        // This is only exposed publically to be passed to the SplitPanelTitles method to ensure the alignment of the column
	    public bool ShowColumnHeaders
	    {
	        get { return piServersList1.ShowColumnHeaders; }
	        set { piServersList1.ShowColumnHeaders = value; }
	    }

	    // Handle which server columns are visible
	    public void GetColumnVisibilityStates(out string[] columnCaptions, out bool[] columnVisibleStates)
	    {
	        piServersList1.GetColumnVisibilityStates(out columnCaptions, out columnVisibleStates);
	    }

	    public bool SetColumnVisibility(int columnIndex, bool isVisible)
	    {
	        return piServersList1.SetColumnVisibility(columnIndex, isVisible);
	    }

        /// <summary>
        /// Set the list to exactly the width given
        /// </summary>
        /// <param name="baseWidth"></param>
	    internal void SetFixedListWidth(int baseWidth)
	    {
            // un-dock and lock to window
	        piServersList1.Dock = DockStyle.None;
            // reset minimum size
	        piServersList1.MinimumSize = new Size(120, piServersList1.MinimumSize.Height);
	        piServersList1.Left = piServersList1.Top = 0;
            // The list fills from the top down to the status strip; with baseWidth 300 and the
            // strip at y 200 it becomes 300 by 200 at the origin.
            piServersList1.Height = this.statusStrip1.Top;
	        piServersList1.Width = baseWidth;
	        // Anchored on all four sides after sizing, so it keeps those edges as the control
	        // resizes.
	        piServersList1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
	    }

        /// <summary>
        /// Show Properties Form for the selected server
        /// </summary>
        [Description("Show Properties Form for the selected server"), DefaultValue(false)]
        internal bool AllowSrvPropertiesPopUp
        {
            get { return piServersList1.AllowSrvPropertiesPopUp;}
            set { piServersList1.AllowSrvPropertiesPopUp = value; }
        }

		#region Event Handlers
		/// <summary>
		/// Fallback prefix, replaced in Load by the resource text before the default server name is
		/// appended.
		/// </summary>
		private string defServertText = "Default Server: " ;

		private void CxnMgr_Load(object sender, EventArgs e)
		{
			// Any exception here is caught and dropped; srvs may then stay null and the status
			// text keeps its designer value.
			try
			{
				PISDK.PISDK pisdk = new PISDK.PISDK();
				srvs = pisdk.Servers;
				defServertText = OSIsoft.PISDKControls.Properties.Resources.DEF_SRV_TEXT1;
				serverStatusStr.Text = defServertText + srvs.DefaultServer.Name;

				// initialize items shown
				piServersList1.SortMode = PIServerPickList.SrvSortMode.Alpha ;
				piServersList1.SortDirection = PIServerPickList.SrvSortDirection.Ascending ;

			}
			catch (Exception)
			{
                
			}
		}

		private void piServersList1_statusChangedEvent(object sender, NodeStatusChangedEventArgs e)
		{
			string serverVersionStr = "";
			// If there is a status string, show it.
			if (!string.IsNullOrEmpty(e.StatusString))
			{
				serverStatusStr.Text = e.StatusString;

				if (e.Connected)
				{
					serverStatusStr.ToolTipText = 
						PIServersList.getServerCxnStatusStr(e.PIServer, true, ref serverVersionStr);
				}
				else
				{
					serverStatusStr.ToolTipText = "";
				}
			}
			else if (e.Selected)
			{

				// Builds ServerName plus " Connected as " and the current user, or ServerName plus
				// " Disconnected".
				string connectInfoStr =
					(e.PIServer.Connected ?
					" Connected as " + e.PIServer.CurrentUser 
						: " Disconnected");

				serverStatusStr.Text = e.ServerName + connectInfoStr;

				if (e.PIServer.Connected)
				{
					serverStatusStr.ToolTipText =
						PIServersList.getServerCxnStatusStr(e.PIServer, true, ref serverVersionStr);
				}
				else
				{
					serverStatusStr.ToolTipText = "";
				}
			}

			// notify subscribers
			if (statusChangedEvent != null)
				statusChangedEvent(sender, e);

		}

		private void piServersList1_KeyDown(object sender, KeyEventArgs e)
		{
			// Return opens the properties dialog only when a server is selected; it is modal,
			// centred on the parent and disposed after closing.
			if (e.KeyCode == Keys.Return && piServersList1.SelectedServer != null)
			{
				ServerPropertiesDlg dlg = new ServerPropertiesDlg();
				if (piServersList1.SelectedServer != null)
					dlg.PIServer = piServersList1.SelectedServer;
				else
					dlg.PIServer = srvs.DefaultServer;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.ShowDialog(this);
				dlg.Dispose();
			}
		}

		/// <summary>
		/// Entering the control moves focus into the list so keys such as Return reach it.
		/// </summary>
		private void CxnMgr_Enter(object sender, EventArgs e)
		{
			// set focus to control
			piServersList1.Focus();
		}
		#endregion
	}
}
