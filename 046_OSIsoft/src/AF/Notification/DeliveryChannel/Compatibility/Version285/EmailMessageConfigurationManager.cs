/*
 * Configuration manager for the email delivery channel whose only customization is reporting
 * EmailMessageEditorAdapterControl as its editor type.
 */
using System;
using OSIsoft.AN.Notification;

namespace OSIsoft.AF.Notification.DeliveryChannel.Compatibility.Version285
{
    public class EmailMessageConfigurationManager : ANFormattableDeliveryChannelConfigurationManager
    {
        public override Type GetEditorType()
        {
            return typeof(EmailMessageEditorAdapterControl);
        }
    }
}
