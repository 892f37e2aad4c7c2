using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A server picker: a box showing the picked server with a button that drops down the list of
    /// the PI SDK's known servers (a PIServersList in a ServersDropDown). Picking a server there
    /// shows it in the box and raises nodeSelectedEvent.
    /// </summary>
    public class PIServerPickList : UserControl, SrvListStatusChanged
    {
        /// <summary>How the dropped-down list is sorted: by name, or connected servers first.</summary>
        public enum SrvSortMode
        {
            None,
            Alpha,
            Connected
        }

        public enum SrvSortDirection
        {
            None,
            Ascending,
            Descending
        }

        private readonly TextBox serverText;
        private readonly Button dropButton;
        private readonly PIServersList serversList;
        private ServersDropDown dropDown;
        private string selectedServerName = "";

        /// <summary>Raised when a server is picked, by the user or by setting SelectedServerName.</summary>
        [Description("Raised when a server is picked")]
        public event NodeSelectedEvent nodeSelectedEvent;

        public PIServerPickList()
        {
            this.serverText = new TextBox();
            this.dropButton = new Button();
            this.serversList = new PIServersList();
            this.SuspendLayout();
            this.serverText.ReadOnly = true;
            this.serverText.BackColor = SystemColors.Window;
            this.serverText.Dock = DockStyle.Fill;
            this.serverText.Name = "serverText";
            this.serverText.Click += new EventHandler(this.dropButton_Click);
            this.dropButton.Dock = DockStyle.Right;
            this.dropButton.Width = 24;
            this.dropButton.Text = "v";
            this.dropButton.Name = "dropButton";
            this.dropButton.Click += new EventHandler(this.dropButton_Click);
            this.serversList.Name = "serversList";
            this.serversList.myContainer = this;
            this.Controls.Add(this.serverText);
            this.Controls.Add(this.dropButton);
            this.Name = "PIServerPickList";
            this.Size = new Size(180, 21);
            this.ResumeLayout(false);
        }

        /// <summary>Can the user add, remove and administer servers in the drop-down list?</summary>
        [DefaultValue(true)]
        public bool ReadOnly
        {
            get { return serversList.ReadOnly; }
            set { serversList.ReadOnly = value; }
        }

        [DefaultValue(true)]
        public bool ShowIcons
        {
            get { return serversList.ShowIcons; }
            set { serversList.ShowIcons = value; }
        }

        [DefaultValue(SrvSortMode.None)]
        public SrvSortMode ServerSortMode
        {
            get { return serversList.SortMode; }
            set { serversList.SortMode = value; }
        }

        [DefaultValue(SrvSortDirection.None)]
        public SrvSortDirection ServersSortDirection
        {
            get { return serversList.SortDirection; }
            set { serversList.SortDirection = value; }
        }

        /// <summary>The picked server's name, "" while none is picked.</summary>
        [DefaultValue("")]
        public string SelectedServerName
        {
            get { return selectedServerName; }
            set
            {
                if (string.IsNullOrEmpty(value) || this.DesignMode)
                    return;
                serversList.SelectedServerName = value;
            }
        }

        /// <summary>The picked servers' names; the box shows one, the first.</summary>
        public string[] SelectedServerNames
        {
            get { return selectedServerName.Length > 0 ? new[] { selectedServerName } : new string[0]; }
            set
            {
                if (value != null && value.Length > 0)
                    SelectedServerName = value[0];
            }
        }

        /// <summary>The picked server, null while none is picked.</summary>
        [Browsable(false)]
        public PISDK.Server SelectedServer
        {
            get { return selectedServerName.Length > 0 ? new PISDK.PISDKClass().Servers[selectedServerName] : null; }
        }

        /// <summary>The drop-down list tells of what was picked in it.</summary>
        public void fireNodeSelected(object srvr, bool isSelected)
        {
            PISDK.Server server = srvr as PISDK.Server;
            string name = server != null ? server.Name : srvr as string;
            if (!isSelected || string.IsNullOrEmpty(name))
                return;
            selectedServerName = name;
            serverText.Text = name;
            if (nodeSelectedEvent != null)
                nodeSelectedEvent(this, new ServerSelectedEventArgs(name));
        }

        public void OnServerRemove(string servName)
        {
            if (string.Equals(servName, selectedServerName, StringComparison.OrdinalIgnoreCase))
            {
                selectedServerName = "";
                serverText.Text = "";
            }
        }

        private void dropButton_Click(object sender, EventArgs e)
        {
            if (!this.Enabled)
                return;
            if (dropDown == null || dropDown.IsDisposed)
            {
                dropDown = new ServersDropDown();
                dropDown.ServersList = serversList;
            }
            dropDown.StartPosition = FormStartPosition.Manual;
            dropDown.Location = this.PointToScreen(new Point(0, this.Height));
            dropDown.Width = Math.Max(this.Width, 160);
            dropDown.Show(this.FindForm());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dropDown != null)
                    dropDown.Dispose();
                serversList.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
