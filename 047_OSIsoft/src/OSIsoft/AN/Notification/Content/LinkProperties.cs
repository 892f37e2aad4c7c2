/*
 * Numbers the three link properties from 0, unlike the 3013–3015 attribute codes.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum LinkProperties
    {
        DisplayName = 0,
        URL = 1,
        Hyperlink = 2
    }
}
