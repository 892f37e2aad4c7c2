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
    public enum WebPartLinkProperties : int
    {
        /// <summary>
        /// Implicit values 0 to 3; reordering the members changes the ids.
        /// </summary>
        DisplayName,
        URL,
        Hyperlink,
        WebPartsServerExists,
    }
}
