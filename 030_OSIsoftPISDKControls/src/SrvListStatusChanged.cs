namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// The container of a PIServersList, told of what is selected in the list (a server, or the
    /// name of one that is not in the PI SDK's servers) and of removed servers.
    /// </summary>
    internal interface SrvListStatusChanged
    {
        void fireNodeSelected(object srvr, bool isSelected);

        void OnServerRemove(string servName);
    }
}
