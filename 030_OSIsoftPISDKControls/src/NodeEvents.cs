using System;

namespace OSIsoft.PISDKControls
{
    /// <summary>Raised when a server of a list is selected, connected, disconnected or removed.</summary>
    public delegate void NodeStatusChangedEvent(object sender, NodeStatusChangedEventArgs e);

    /// <summary>Raised when a server is picked in a PIServerPickList.</summary>
    public delegate void NodeSelectedEvent(object sender, ServerSelectedEventArgs e);

    /// <summary>The server picked in a PIServerPickList.</summary>
    public class ServerSelectedEventArgs : EventArgs
    {
        private readonly string selectedServerName;

        public ServerSelectedEventArgs(string selectedServerName)
        {
            this.selectedServerName = selectedServerName;
        }

        public string SelectedServerName
        {
            get { return selectedServerName; }
        }
    }
}
