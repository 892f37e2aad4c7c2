namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum ElementProperties : int
    {
        /// <summary>
        /// Same general ids as the other property enums: 0, 1, 2 and Path 1000.
        /// </summary>
        Name = 0,
        ID = 1,
        Description = 2,
        Path = ((int)ANNotificationContentGroup.Standard + 0),
    }
}
