namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Analysis type enum
    /// </summary>
    public enum AnalysisType
    {
        /// <summary>Event frame generation</summary>
        EventFrameGeneration,

        /// <summary>SQC</summary>
        SQC,
    }
}
