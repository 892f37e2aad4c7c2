using System;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The message formats of one notification rule (INotificationRule.MessageViewModel): the formats list of
    /// GlobalMessageViewModel over the rule's format manager, and a new format made for one subscriber.
    /// </summary>
    public class MessageViewModel : GlobalMessageViewModel
    {
        public MessageViewModel(IMessageFormatManager manager)
            : base(manager)
        {
        }

        public MessageFormatViewModel NewFormat(Guid deliveryChannelId, AFNotificationRuleSubscriber subscriber)
        {
            MessageFormatViewModel format = NewFormat(deliveryChannelId);
            GlobalMessageFormatManager.SetFormatForSubscriber(subscriber, format);
            return format;
        }
    }
}
