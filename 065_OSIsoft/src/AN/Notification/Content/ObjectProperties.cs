namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum ObjectProperties : int
    {
        /// <summary>
        /// Only the three general properties; there is no Path here.
        /// </summary>
        Name = 0,
        ID = 1,
        Description = 2,
    }
}
