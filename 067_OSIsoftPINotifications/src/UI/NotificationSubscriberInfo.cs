/*
 * Presents a notification rule subscriber's delivery settings to the UI in the same shape as the
 * contact template version. The subscriber's own config string is used unless it is blank, in
 * which case the contact template's config string is used instead. The attribute-based-email flag
 * is fixed in the constructor, the address is computed on first read and cached, and the channel
 * is chosen by comparing the plug-in ID with the Email and WebService IDs.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Internal;
using System;
using System.Collections.Generic;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class NotificationSubscriberInfo : ViewModelBase, INotificationSubscriberInfo
    {
        private AFNotificationRuleSubscriber _notificationSubscriber;
        string _address;

        public NotificationSubscriberInfo(AFNotificationRuleSubscriber afNotificationSubscriber)
        {
            _notificationSubscriber = afNotificationSubscriber;
            // Evaluated once from the contact template here, so the property does not follow later
            // changes to that template.
            IsAttributeBasedEmail = _notificationSubscriber.ContactTemplate.IsAttributeBasedEmail();
        }

        /// <summary>
        /// Gets the unique identifier of the delivery channel plugin.
        /// </summary>
        public Guid? DeliveryChannelPluginId
        {
            get
            {
                // The null-conditional yields null when no delivery channel plug-in is set.
                return _notificationSubscriber.DeliveryChannelPlugIn?.ID;
            }
        }

        /// <summary>
        /// Gets the name of the delivery channel plugin.  This can be null if a delivery channel has not been selected.
        /// </summary>
        public string DeliveryChannelName
        {
            get
            {
                return _notificationSubscriber.DeliveryChannelPlugIn?.Name ?? String.Empty;
            }
        }

        public bool IsWebService
        {
            get
            {
                return DeliveryChannelPluginId.GetValueOrDefault() == DeliveryChannelIDs.WebService;
            }
        }

        public bool IsAttributeBasedEmail { get; }

        /// <summary>
        /// Returns a value that reflects config string.
        /// </summary>
        public string Address
        {
            get
            {
                if (_address == null)
                {
                    // A null, empty or whitespace-only subscriber config string falls back to the
                    // contact template's config string, which may itself be null if there is no
                    // template.
                    string cfgString = String.IsNullOrWhiteSpace(_notificationSubscriber.ConfigString) ? _notificationSubscriber.ContactTemplate?.ConfigString : _notificationSubscriber.ConfigString;
                    ConfigStringBuilder cfgStrBuilder = new ConfigStringBuilder() { ConfigString = cfgString };
                    // Comparing a Guid? with a Guid is false when the plug-in is null, so a
                    // subscriber without a channel takes neither branch and its address stays null
                    // and uncached.
                    if (_notificationSubscriber.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.Email)
                    {
                        _address = cfgStrBuilder[DeliveryChannelConfigConstants.ToEmail] ?? _notificationSubscriber.ContactTemplate?.Contact?.EMail;
                        // The == true test treats a null contact template as not attribute-based.
                        if (_notificationSubscriber.ContactTemplate?.IsAttributeBasedEmail() == true)
                        {
                            _address = String.Format(LocalizedResources.N_AttributeName, _address);
                        }
                    }
                    else if (_notificationSubscriber.DeliveryChannelPlugIn?.ID == DeliveryChannelIDs.WebService)
                    {
                        // The URL key is tried before WebServiceURL, as in the contact template
                        // version.
                        _address = cfgStrBuilder[DeliveryChannelConfigConstants.URL] ?? cfgStrBuilder[DeliveryChannelConfigConstants.WebServiceURL];
                    }
                }
                return _address;
            }
        }
    }
}
