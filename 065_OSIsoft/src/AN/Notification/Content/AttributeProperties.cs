namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum AttributeProperties : int
    {
        Name = 0,
        ID = 1,
        Description = 2,
        /// <summary>
        /// Path is 1000 (Standard + 0). The implicit values after ValueAtStartTime count up from
        /// 3000, so inserting a member moves every later id and breaks their match with
        /// ContentMetadataResolver.
        /// </summary>
        Path = ((int)ANNotificationContentGroup.Standard + 0),
        ValueAtStartTime = ((int)ANNotificationContentGroup.TargetAttribute + 0),
        UOM,
        TimeStampAtStartTime,
        IsBadValueAtStartTime,
        IsQuestionableValueAtStartTime,
        ValueAtEvaluationTime,
        TimeStampAtEvaluationTime,
        IsBadValueAtEvaluationTime,
        IsQuestionableValueAtEvaluationTime,        
        File,
        FileName,
        FileAuthor,
        EmbeddedImage,
        DisplayName,
        Hyperlink,
        URL,
    }
}
