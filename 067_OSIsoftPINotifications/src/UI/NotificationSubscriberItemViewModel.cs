using System;
using System.Windows.Media;
using OSIsoft.AF.Notification;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A subscriber of the selected notification rule, shown as a node of the subscriptions tree.
    /// </summary>
    public class NotificationSubscriberItemViewModel : ViewModelBase, ITreeNodeViewModel
    {
        private readonly IPISystemExplorerContext _pseContext;
        private MessageFormatViewModel _selectedFormat;

        public NotificationSubscriberItemViewModel(AFNotificationRuleSubscriber notificationSubscriber, IPISystemExplorerContext pseContext)
        {
            if (notificationSubscriber == null)
            {
                throw new ArgumentNullException(nameof(notificationSubscriber));
            }
            NotificationSubscriberObject = notificationSubscriber;
            _pseContext = pseContext;
            NotificationContactInfo = new NotificationSubscriberInfo(notificationSubscriber);
        }

        /// <summary>The subscriber itself.</summary>
        public AFNotificationRuleSubscriber NotificationSubscriberObject { get; private set; }

        /// <summary>Delivery channel and address of the subscriber.</summary>
        public INotificationSubscriberInfo NotificationContactInfo { get; private set; }

        public string Name
        {
            get { return NotificationSubscriberObject.Name; }
        }

        public ImageSource Icon
        {
            get
            {
                switch (NotificationSubscriberObject.ContactType)
                {
                    case AFNotificationContactType.Group:
                        return ImageHelper.GroupIcon;
                    case AFNotificationContactType.Escalation:
                        return ImageHelper.EscalationIcon;
                    default:
                        return ImageHelper.GetIndividualIcon(NotificationContactInfo.DeliveryChannelPluginId.GetValueOrDefault());
                }
            }
        }

        /// <summary>A subscriber of the rule itself, not a member of a group or escalation subscriber.</summary>
        public bool IsTopLevel
        {
            get { return NotificationSubscriberObject.Parent == null; }
        }

        /// <summary>Subscribers that come from the rule's template are edited on the template.</summary>
        public bool CanEdit
        {
            get { return !NotificationSubscriberObject.IsDefinedByTemplate; }
        }

        /// <summary>
        /// The subscriber's own message format; setting it hands it to the rule's format manager (stored on its Save).
        /// </summary>
        public MessageFormatViewModel SelectedFormat
        {
            get
            {
                if (_selectedFormat == null)
                {
                    var manager = _pseContext?.SelectedNotification?.MessageFormatManager;
                    _selectedFormat = manager?.GetFormatForSubscriber(NotificationSubscriberObject);
                }
                return _selectedFormat;
            }
            set
            {
                if (SetAndRaise(ref _selectedFormat, value))
                {
                    _pseContext?.SelectedNotification?.MessageFormatManager?.SetFormatForSubscriber(NotificationSubscriberObject, value);
                }
            }
        }
    }
}
