// Stand-in for OSIsoft.AN.Notification.ANNotification of the older notifications SDK
// (OSIsoft.PIAnalytics.SDK 1.0.777), which tested delivery channels through that release's service.
// That SDK and its service are not available here: a test through it is refused with the reason.
// (The e-mail plug-in picks its legacy settings form only when that SDK itself loads, and it never
// loads this stand-in in its place.)
using System;
using OSIsoft.AF;

namespace OSIsoft.AN.Notification
{
    public static class ANNotification
    {
        public static bool TestDeliveryChannel(PISystem system, Guid deliveryChannelPlugIn, string configString, ref string errorMessage)
        {
            errorMessage = "The notifications SDK 1.0.777 (OSIsoft.PIAnalytics.SDK) that tests delivery channels for this form is not installed.";
            return false;
        }
    }
}
