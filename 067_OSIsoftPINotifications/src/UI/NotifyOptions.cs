namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Specifies the criteria used when building formatting. The default 
    /// option is EventStart.
    /// </summary>
    public enum NotifyOptions
    {
        /// <summary>
        /// Indicates format is built based on the Start Status. The Start
        /// Format will be used for both start and end notifications unless a
        /// previously specified End Format has been explicitly assigned for
        /// end notifications.
        /// </summary>
        EventStart,

        /// <summary>
        /// Indicates the format is built based on both the Start and End
        /// Statuses (bi-parte). The Start Format will be used for start
        /// notifications, while the End Format is used for end notifications.
        /// </summary>
        EventStartAndEnd
    }
}
