namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum LinkProperties : int
    {
        /// <summary>
        /// DisplayName, URL and Hyperlink take ids 0 to 2, the same as in
        /// AcknowledgmentLinkProperties.
        /// </summary>
        DisplayName = 0,
        URL = 1,
        Hyperlink = 2,
    }
}
