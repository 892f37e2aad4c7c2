using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.PISDKControls.Properties;
using PISDK;

namespace OSIsoft.PISDKControls
{
    internal partial class PIServersList
    {
        /// <summary>
        /// Fills the list with the PI SDK's known servers (in single-collective mode, the members
        /// of that collective), connected ones bold and checked, and
        /// starts listening to the servers' events (opened, closed, added, removed, new default).
        /// The "Default Server" row is added when ShowDefaultServer is set.
        /// </summary>
        private void PIServersList_Load(object sender, EventArgs e)
        {
            isLoading = true;
            if (this.piSDK == null)
                this.piSDK = new PISDKClass();
            if (this.sEvents == null)
            {
                this.sEvents = (PISDK._DServersEvents_Event)this.piSDK.Servers;
                this.sEvents.add_OnOpen(new _DServersEvents_OnOpenEventHandler(this.srvsEvents_OnOpen));
                this.sEvents.add_OnClose(new _DServersEvents_OnCloseEventHandler(this.srvsEvents_OnClose));
                this.sEvents.add_OnAdd(new _DServersEvents_OnAddEventHandler(this.srvsEvents_OnAdd));
                this.sEvents.add_OnRemove(new _DServersEvents_OnRemoveEventHandler(this.srvsEvents_OnRemove));
                this.sEvents.add_OnNewDefault(new _DServersEvents_OnNewDefaultEventHandler(this.srvsEvents_OnNewDefault));
            }
            if (string.IsNullOrEmpty(this.initialRemMnuText))
                this.initialRemMnuText = this.mnuItemRemove.Text;
            if (serversList.Columns.Count == 0)
                serversList.Columns.Add(this.PIServer);

            serversList.Items.Clear();
            try
            {
                defServerName = piSDK.Servers.DefaultServer.Name;
            }
            catch (Exception)
            {
                defServerName = "";
            }

            if (onlyOneServer)
            {
                foreach (CollectiveMember member in ((IPICollective)onlyServer).ListMembers())
                    AddServerItem(onlyServer.Name + @"\" + member.Name, member.Name, null, 2);
            }
            else
            {
                foreach (Server server in piSDK.Servers)
                {
                    IPICollective collective = (IPICollective)server;
                    AddServerItem(server.Name, server.Name, server, collective.IsCollectiveMember ? 2 : 0);
                    if (expandCollectives && collective.IsCollectiveMember)
                    {
                        foreach (CollectiveMember member in collective.ListMembers())
                            AddServerItem(server.Name + @"\" + member.Name, server.Name + @"\" + member.Name, null, 0);
                    }
                }
            }

            if (serversList.Items.Count == 0 && !this.DesignMode && !isPreLoad)
            {
                MessageBox.Show(this, Resources.SRVLIST_NO_SRV, Resources.SRVLIST_NOSRV_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (showDefaultServer && serversList.Items.ContainsKey(defServerName))
            {
                ListViewItem defSrv = (ListViewItem)serversList.Items[defServerName].Clone();
                defSrv.Name = defSrv.Text = defServertText;
                serversList.Items.Insert(0, defSrv);
            }

            if (serversList.Columns.Count > 1)
                updateAllServerColumns();
            PIServersList_Resize(this, EventArgs.Empty);
            if (this.itemHeight == 0)
                this.itemHeight = this.baseHeight = this.serversList.Font.Height + 4;
            sortSrvList();
            isLoading = false;
        }

        /// <summary>A row for a server (or member) with its image; a connected server's row is bold and checked.</summary>
        private void AddServerItem(string key, string text, Server server, int imageIndex)
        {
            ListViewItem item = serversList.Items.Add(key, text, imageIndex);
            if (server != null && server.Connected)
            {
                string altStr = "";
                item.Font = new Font(serversList.Font, FontStyle.Bold);
                item.ImageIndex = imageIndex + 1;
                item.Checked = true;
                item.ToolTipText = getServerCxnStatusStr(server, false, ref altStr);
            }
        }

        /// <summary>
        /// The PI SDK server of a row: the "Default Server" row stands for the default server, and
        /// a member row ("collective\member") for its collective when members are to be resolved.
        /// Null for a name the PI SDK does not know.
        /// </summary>
        private PISDK.Server getServerForItem(string itemName, bool resolveMembers)
        {
            if (this.piSDK == null)
                this.piSDK = new PISDKClass();
            string name = itemName.Equals(defServertText, StringComparison.InvariantCultureIgnoreCase) ? defServerName : itemName;
            try
            {
                if (Utility.isMemberServer(name))
                    return resolveMembers ? Utility.openServerByName2(this.piSDK, name, false) : null;
                return this.piSDK.Servers[name];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the menu to the selection: connect for a selected server not connected, disconnect
        /// for a connected one, connect as and set default for one server, the collective items
        /// for a collective, and administration only when the list is not read-only.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            int selected = serversList.SelectedItems.Count;
            int connected = 0;
            bool collective = false;
            foreach (ListViewItem item in serversList.SelectedItems)
            {
                PISDK.Server server = getServerForItem(item.Name, false);
                if (server == null)
                    continue;
                if (server.Connected)
                    connected++;
                collective |= ((IPICollective)server).IsCollectiveMember;
            }
            mnuItemConnect.Enabled = selected > connected;
            mnuItemDisconnect.Enabled = connected > 0;
            mnuItemConnectAs.Enabled = selected == 1;
            mnuItemSetDefault.Enabled = selected == 1 && !readOnly && !serversList.SelectedItems[0].Name.Equals(defServerName, StringComparison.InvariantCultureIgnoreCase);
            mnuItemSwitchMember.Visible = mnuItemMemberSetup.Visible = toolStripSeparator2.Visible = collective && selected == 1;
            mnuItemAdd.Visible = mnuItemRemove.Visible = !readOnly;
            mnuItemRemove.Enabled = selected > 0 && serversList.Items.Count > 1;
            propertiesToolStripMenuItem.Visible = showSrvPropertiesDlg;
            toolStripSeparator3.Visible = showSrvPropertiesDlg || !readOnly;
            toolStripSeparator5.Visible = showSrvPropertiesDlg && !readOnly;
        }

        /// <summary>Logs on to the selected server as another user, through the login dialog.</summary>
        internal void mnuItemConnectAs_Click(object sender, EventArgs e)
        {
            if (serversList.SelectedItems.Count == 0)
                return;
            PISDK.Server server = getServerForItem(serversList.SelectedItems[0].Name, true);
            if (server == null)
                return;
            ConnectionMgr cxnMgr = new ConnectionMgr();
            cxnMgr.ShowLoginDialog(server, server.Connected ? server.CurrentUser : server.DefaultUser, null);
        }

        /// <summary>Lists the members of the selected collective, the connected one checked.</summary>
        private void mnuItemSwitchMember_DropDownOpening(object sender, EventArgs e)
        {
            mnuItemSwitchMember.DropDownItems.Clear();
            PISDK.Server server = this.SelectedServer;
            if (server == null || !((IPICollective)server).IsCollectiveMember)
                return;
            foreach (CollectiveMember member in ((IPICollective)server).ListMembers())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(member.Name);
                item.Checked = server.Connected && member.Name.Equals(server.Name, StringComparison.InvariantCultureIgnoreCase);
                mnuItemSwitchMember.DropDownItems.Add(item);
            }
        }

        /// <summary>Connects the selected collective to the member clicked.</summary>
        private void mnuItemSwitchMember_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PISDK.Server server = this.SelectedServer;
            if (server == null)
                return;
            try
            {
                new ConnectionMgr().SwitchMember(server, cxnPreference, e.ClickedItem.Text);
            }
            catch (Exception ex)
            {
                reportError(Resources.MNU_CON_TO_MEMB, ex);
            }
        }
    }
}
