/*
 * Manages message formats: it lists them overall or per delivery channel, finds a subscriber's own
 * and inherited format, creates, copies and deletes formats, and commits changes with Save.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Client;

namespace OSIsoft.PINotifications.UI
{
    public interface IMessageFormatManager
    {
        IEnumerable<MessageFormatViewModel> GetFormats();
        IEnumerable<MessageFormatViewModel> GetFormats(Guid deliveryChannelPluginGuid);

        MessageFormatViewModel GetFormatForSubscriber(AFNotificationRuleSubscriber subscriber);
        MessageFormatViewModel GetInheritedFormatForSubscriber(AFNotificationRuleSubscriber subscriber);
        void SetFormatForSubscriber(AFNotificationRuleSubscriber subscriber, MessageFormatViewModel format);
        MessageFormatViewModel NewFormat(string name, Guid deliveryChannelId);

        void DeleteFormat(MessageFormatViewModel vm);

        void Save();

        /// <summary>
        /// The name is optional; it is null when the caller gives none.
        /// </summary>
        MessageFormatViewModel CopyFormat(MessageFormatViewModel vm, string name = null);

    }
}
