/*
 * Presents an AF notification contact template's delivery settings to the UI: the delivery channel
 * plug-in's id and name, whether it is a web service or an attribute-based email, and an address
 * read from its config string. The address is worked out on first read and cached, while
 * GetPropertyValue parses the config string again on each call.
 */
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Internal;
using System;
using System.Collections.Generic;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class NotificationContactTemplateInfo : ViewModelBase, INotificationSubscriberInfo
    {
        private AFNotificationContactTemplate _notificationContactTemplate;
        string _address;

        public NotificationContactTemplateInfo(AFNotificationContactTemplate afNotificationSubscriber)
        {
            _notificationContactTemplate = afNotificationSubscriber;
        }

        /// <summary>
        /// Gets the unique identifier of the delivery channel plugin.
        /// </summary>
        public Guid? DeliveryChannelPluginId
        {
            get
            {
                // Returns null when no delivery channel plug-in is set, which IsWebService then
                // treats as Guid.Empty.
                if (_notificationContactTemplate.DeliveryChannelPlugIn != null)
                {
                    return _notificationContactTemplate.DeliveryChannelPlugIn.ID;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the delivery channel plugin.  This can be null if a delivery channel has not been selected.
        /// </summary>
        public string DeliveryChannelName
        {
            get
            {
                if(_notificationContactTemplate.DeliveryChannelPlugIn != null)
                {
                    return _notificationContactTemplate.DeliveryChannelPlugIn.Name;
                }
                // Returns an empty string, not null, when no plug-in is set.
                return String.Empty;
            }
        }

        public bool IsWebService
        {
            get
            {
                // GetValueOrDefault turns a missing plug-in into Guid.Empty, so the result is true
                // only when the plug-in ID equals the web service ID.
                return DeliveryChannelPluginId.GetValueOrDefault() == DeliveryChannelIDs.WebService;
            }
        }

        public bool IsAttributeBasedEmail
        {
            get
            {
                return _notificationContactTemplate.IsAttributeBasedEmail();
            }
        }

        /// <summary>
        /// Returns a value that reflects config string.
        /// </summary>
        public string Address
        {
            get
            {
                // Computed once and then cached; a null result is not cached, so it is recomputed
                // on the next read.
                if (_address == null)
                {
                    string cfgString = _notificationContactTemplate.ConfigString;
                    ConfigStringBuilder cfgStrBuilder = new ConfigStringBuilder() { ConfigString = cfgString };
                    if (_notificationContactTemplate.IsEmail())
                    {
                        // For email, the config string's ToEmail entry wins; otherwise the
                        // contact's email is used, and a missing contact yields null.
                        _address = cfgStrBuilder[DeliveryChannelConfigConstants.ToEmail] ?? _notificationContactTemplate.Contact?.EMail;

                        // A non-empty attribute-based address is wrapped in the localized
                        // attribute-name format; an empty one is left as it is.
                        if (!String.IsNullOrEmpty(_address) && _notificationContactTemplate.IsAttributeBasedEmail())
                        {
                            _address = String.Format(LocalizedResources.N_AttributeName, _address);
                        }
                    }
                    else if (_notificationContactTemplate.IsWebService())
                    {
                        // For a web service, the URL key is tried before WebServiceURL; a template
                        // that is neither email nor web service leaves the address null.
                        _address = cfgStrBuilder[DeliveryChannelConfigConstants.URL] ?? cfgStrBuilder[DeliveryChannelConfigConstants.WebServiceURL];
                    }
                }
                return _address;
            }
        }

        /// <summary>
        /// Retrieves the config string property value with the specified key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetPropertyValue(string key)
        {
            // A new builder is made on every call, so the value follows the template's current
            // config string.
            ConfigStringBuilder cfgStrBuilder = new ConfigStringBuilder() { ConfigString = _notificationContactTemplate.ConfigString };
            return cfgStrBuilder[key];
        }
    }
}
