// Stand-in for the ActiveX host of the COM client library's server pick list (AxPISDKCtl.AxPISrvPickList):
// a managed drop-down of the known servers of the PISDK stand-in (stubs/PISDK/PISDK) that connects to the
// server picked when ConnectOnSelect is set. There is no ActiveX control to host, so OcxState is kept only.
namespace AxPISDKCtl
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PISDK;

    public delegate void __PISrvPickList_KeyDownEventHandler(object sender, __PISrvPickList_KeyDownEvent e);

    public delegate void __PISrvPickList_KeyUpEventHandler(object sender, __PISrvPickList_KeyUpEvent e);

    public class __PISrvPickList_KeyDownEvent
    {
        public short keyCode;
        public short shift;

        public __PISrvPickList_KeyDownEvent(short keyCode, short shift)
        {
            this.keyCode = keyCode;
            this.shift = shift;
        }
    }

    public class __PISrvPickList_KeyUpEvent
    {
        public short keyCode;
        public short shift;

        public __PISrvPickList_KeyUpEvent(short keyCode, short shift)
        {
            this.keyCode = keyCode;
            this.shift = shift;
        }
    }

    public class AxPISrvPickList : UserControl, ISupportInitialize
    {
        private readonly global::PISDK.PISDK _sdk = new PISDKClass();
        private readonly ComboBox _servers = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public event EventHandler ClickEvent;
        public event __PISrvPickList_KeyDownEventHandler KeyDownEvent;
        public event __PISrvPickList_KeyUpEventHandler KeyUpEvent;

        public AxPISrvPickList()
        {
            Controls.Add(_servers);
            _servers.SelectionChangeCommitted += (s, e) =>
            {
                if (ConnectOnSelect && SelectedServer != null && !SelectedServer.Connected)
                    SelectedServer.Open("");
                ClickEvent?.Invoke(this, EventArgs.Empty);
            };
            _servers.KeyDown += (s, e) => KeyDownEvent?.Invoke(this, new __PISrvPickList_KeyDownEvent((short)e.KeyValue, Shift(e)));
            _servers.KeyUp += (s, e) => KeyUpEvent?.Invoke(this, new __PISrvPickList_KeyUpEvent((short)e.KeyValue, Shift(e)));
        }

        /// <summary>Kept for the designer code that sets it; there is no ActiveX state to apply.</summary>
        [Browsable(false)]
        public AxHost.State OcxState { get; set; }

        public Server SelectedServer
        {
            get { return _servers.SelectedItem == null ? null : _sdk.Servers[(string)_servers.SelectedItem]; }
            set { _servers.SelectedItem = value == null ? null : Fill(value.Name); }
        }

        /// <summary>The name of the server picked; setting a name that is not a known server keeps the pick.</summary>
        public string SelectedServerName
        {
            get { return (string)_servers.SelectedItem ?? ""; }
            set
            {
                string kept = SelectedServerName;
                _servers.SelectedItem = Fill(value ?? "") ?? (_servers.Items.Contains(kept) ? kept : null);
            }
        }

        public bool ConnectOnSelect { get; set; }

        public bool ShowCollectiveMembers { get; set; }

        public string BuildDate
        {
            get { return System.IO.File.GetLastWriteTime(typeof(AxPISrvPickList).Assembly.Location).ToShortDateString(); }
        }

        public string version
        {
            get { return typeof(AxPISrvPickList).Assembly.GetName().Version.ToString(); }
        }

        public void BeginInit()
        {
        }

        /// <summary>Lists the known servers, the default one picked.</summary>
        public void EndInit()
        {
            _servers.SelectedItem = Fill(_sdk.Servers.DefaultServer.Name);
        }

        private string Fill(string selected)
        {
            _servers.Items.Clear();
            foreach (Server server in _sdk.Servers)
                _servers.Items.Add(server.Name);
            foreach (string name in _servers.Items)
            {
                if (name.Equals(selected, StringComparison.OrdinalIgnoreCase))
                    return name;
            }
            return null;
        }

        private static short Shift(KeyEventArgs e)
        {
            return (short)((e.Shift ? 1 : 0) | (e.Control ? 2 : 0) | (e.Alt ? 4 : 0));
        }
    }
}
