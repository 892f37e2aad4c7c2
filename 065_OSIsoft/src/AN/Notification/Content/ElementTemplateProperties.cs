namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum ElementTemplateProperties : int
    {
        /// <summary>
        /// Identical values to ElementProperties; these values are persisted and must stay in step.
        /// </summary>
        Name = 0,
        ID = 1,
        Description = 2,
        Path = ((int)ANNotificationContentGroup.Standard + 0),
    }
}
