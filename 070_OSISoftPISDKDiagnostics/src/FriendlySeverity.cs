namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// The severity of a logged message as the report shows it. The values are those of
    /// PISDK.pisdkSeverityLevel, so a logged severity converts by value.
    /// </summary>
    public enum FriendlySeverity
    {
        None = 0,
        Critical = 1,
        Error = 2,
        Warning = 3,
        Information = 4,
        Debug = 5
    }
}
