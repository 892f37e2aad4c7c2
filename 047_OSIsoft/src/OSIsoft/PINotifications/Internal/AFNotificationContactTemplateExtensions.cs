using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Internal
{
    internal static class AFNotificationContactTemplateExtensions
    {
        public static bool IsAttributeBasedEmail(this AFNotificationContactTemplate nct)
        {
            if (nct.IsEmail())
            {
                // could only parse 'true' or 'false' are valid bool string for TrueString and FalseString in bool struct.
                return bool.TryParse(new ConfigStringBuilder { ConfigString = nct.ConfigString }[DeliveryChannelConfigConstants.IsToEmailAttribute], out var result) && result;
            }
            return false;
        }

        /// <summary>
        /// Determines whether this instance is email.
        /// </summary>
        public static bool IsEmail(this AFNotificationContactTemplate nct)
        {
            // A template with no plug-in is not email, because the null-conditional compares null
            // to the ID.
            return nct.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.Email;
        }

        public static bool IsWebService(this AFNotificationContactTemplate nct)
        {
            return nct.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.WebService;
        }
    }
}
