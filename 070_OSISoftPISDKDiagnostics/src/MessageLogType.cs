namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// Which log a PIMessages report was read from: a server's live message log, or the PI SDK's
    /// own log on this machine.
    /// </summary>
    public enum MessageLogType
    {
        I_LIVE,
        I_SDK
    }
}
