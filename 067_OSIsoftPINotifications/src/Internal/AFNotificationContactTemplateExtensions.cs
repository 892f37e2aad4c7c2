/*
 * Classifies a notification contact template by the ID of its delivery channel plug-in, and treats
 * a template with no plug-in as neither email nor web service. For email templates,
 * IsAttributeBasedEmail parses the template's config string and reads the IsToEmailAttribute key;
 * a missing or non-boolean value counts as false.
 */
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Internal
{
  internal static class AFNotificationContactTemplateExtensions
  {
    public static bool IsAttributeBasedEmail(this AFNotificationContactTemplate nct)
    {
      if (nct.IsEmail())
      {
        if (!bool.TryParse(new ConfigStringBuilder() { ConfigString = nct.ConfigString }[
          DeliveryChannelConfigConstants.IsToEmailAttribute], out bool isAttributeBasedToEmail))
        {
          isAttributeBasedToEmail = false;
        }
        return isAttributeBasedToEmail;
      }
      return false;
    }

    public static bool IsEmail(this AFNotificationContactTemplate nct)
    {
      return nct.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.Email;
    }

    public static bool IsWebService(this AFNotificationContactTemplate nct)
    {
      return nct.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.WebService;
    }
  }
}
