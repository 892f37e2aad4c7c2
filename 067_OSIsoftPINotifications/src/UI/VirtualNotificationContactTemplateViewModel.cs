using System;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A delivery channel of a contact that has no notification contact template yet; dropped on the subscriptions,
    /// SubscriptionsViewModel.AddInternalSubscription creates the (internal) template for it.
    /// </summary>
    public class VirtualNotificationContactTemplateViewModel : ViewModelBase, ITreeNodeViewModel
    {
        public VirtualNotificationContactTemplateViewModel(AFContact contact, Guid deliveryChannelId, string name)
        {
            if (contact == null)
            {
                throw new ArgumentNullException(nameof(contact));
            }
            Contact = contact;
            DeliveryChannelId = deliveryChannelId;
            Name = name;
        }

        public AFContact Contact { get; private set; }

        public Guid DeliveryChannelId { get; private set; }

        public string Name { get; private set; }

        public ImageSource Icon
        {
            get { return ImageHelper.GetIndividualIcon(DeliveryChannelId); }
        }
    }
}
