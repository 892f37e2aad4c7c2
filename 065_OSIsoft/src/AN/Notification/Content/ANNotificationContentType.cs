namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content types - Moved to PINotifications.Formatting.Content.Metadata.WellKnownContentTypes
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum ANNotificationContentType : int
    {
        /// <summary>
        /// Flag-like powers of two up to 1024; values from 2048 on are plain sequential codes and
        /// must not be combined as flags.
        /// </summary>
        BasicValue = 0,               // Value content type is pre-defined as 0
        SoundFile = 1,
        NonSoundFile = 2,
        StaticLink = 4,
        DynamicLink = 8,
        WebService = 16,
        AFAttribute = 32,
        TriggerInput = 64,
        WebPartsLink = 128,
        ProcessBookFile = 256,
        RtReports = 512,
        Other = 1024,
        Standard = 2048,
        AcknowledgmentLink = 2049,
        AFAttributeTemplate = 2050,
        TriggerCondition = 2051,
        Notification = 2052,
        NotificationTemplate = 2053,
        PISystem = 2054,
        AFDatabase = 2055,
        Target = 2056,
        TargetTemplate = 2057,
        DynamicVariable = 2058
    }
}
