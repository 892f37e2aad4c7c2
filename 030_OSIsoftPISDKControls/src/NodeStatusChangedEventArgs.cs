using PISDK;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Arguements fpr the NodeStatusChangedEventHandler
    /// </summary>
    public class NodeStatusChangedEventArgs
    {
        #region member variables
        /// <summary>
        /// Every value is fixed at construction and exposed only through read-only properties.
        /// </summary>
        PISDK.Server server;
        string serverName;
        bool isSelected;
        bool isConnected;
        bool isRemoved;

        string statusStr;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Creates a new instance of the NodeStatusChangedEventArgs class
        /// </summary>
        public NodeStatusChangedEventArgs(PISDK.Server node, bool selected, bool connected, string status)
            :this (node, selected, connected, false, status)
        {
        }

        /// <summary>
        /// Creates a new instance of the NodeStatusChangedEventArgs class
        /// </summary>
        public NodeStatusChangedEventArgs(PISDK.Server node, bool selected, bool connected, bool removed, string status)
        {
            // node must not be null. Its Name is read once here, so ServerName keeps the name as
            // it was when the event was raised.
            server = node;
            serverName = node.Name;
            isSelected = selected;
            isConnected = connected;
            statusStr = status;
            // The four-argument constructor passes false here, so Removed is true only when a
            // caller sets it explicitly.
            isRemoved = removed;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// PIServer object
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Description("The server object")]
        public PISDK.Server PIServer
        {
            // Returns the same server object given to the constructor, so PIServer and ServerName
            // can differ if the server is renamed later.
            get { return server; }
        }

        /// <summary>
        /// Name of the PIServer
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The name of the server object")]
        public string ServerName
        {
            get { return serverName; }
        }

        /// <summary>
        /// Whether the server is selected
        /// </summary>
        [System.ComponentModel.Description("Is the server selected")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Selected
        {
            get { return isSelected; }
        }

        /// <summary>
        /// whether the server is connected or disconnected from PI
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Is the server connected")]
        public bool Connected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// Whether the server was removed
        /// </summary>
        [System.ComponentModel.Description("Was the server removed?")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Removed
        {
            get { return isRemoved; }
        }

        /// <summary>
        /// The message explaining the status of the server
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Status (change) string")]
        public string StatusString
        {
            get { return statusStr; }
        }
        #endregion
    }
}
