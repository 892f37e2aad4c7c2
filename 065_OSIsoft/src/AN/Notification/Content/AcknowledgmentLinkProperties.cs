using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Legacy content - Moved to PINotifications.Formatting.Content.Metadata.Constants
    /// </summary>
    /// <remarks>
    /// Do not change these values, as they control behavior in different areas of the software
    /// </remarks>
    public enum AcknowledgmentLinkProperties : int
    {
        /// <summary>
        /// Shares ids 0 to 2 with LinkProperties; adds 3 for acknowledgment page existence.
        /// </summary>
        DisplayName = 0,
        URL = 1,
        Hyperlink = 2,
        AcknowledgmentPageExists = 3
    }
}
