namespace OSIsoft.SMT.Controls
{
    /// <summary>
    /// The operation a generic table request ("piptss", "PIGTDispatch") asks the server for, sent
    /// as its number in the second slot of the request, after the table's number (13 identities,
    /// 14 identity mappings).
    /// </summary>
    public enum TableOperation
    {
        Create = 1,
        Edit = 2,
        Delete = 3,
        Rename = 4,
        List = 5,
        Search = 6
    }

    /// <summary>
    /// Where a message of the controls is logged (LogMessageEventArgs): recorded in the session
    /// only, or also written to the local message log and shown in a message box.
    /// </summary>
    public enum MessageLoggingFlags
    {
        i0SessionRecord = 0,
        l3LocalMessageLog_MessageBox = 3
    }

    /// <summary>
    /// The text of one of the four fields of the IP address box changed.
    /// </summary>
    public delegate void TextChangedEventDelegate(object sender, System.EventArgs e);
}
