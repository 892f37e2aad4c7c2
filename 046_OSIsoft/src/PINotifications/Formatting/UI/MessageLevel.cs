namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Kind of message a details panel shows, for the icon beside it (InformationIcon, ErrorIcon).
    /// </summary>
    public enum MessageLevel
    {
        Information,
        Error
    }
}
