/*
 * Turns a rule subscriber's contact template into an EndpointConfigurationInfo by parsing the
 * template's configuration string and reading its keys. The Style key decides where the address
 * comes from, and an unreadable authentication option falls back to Windows.
 */
using System;
using OSIsoft.AN;
using OSIsoft.PINotifications.Internal;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Reads the web-service endpoint of a notification rule subscriber from its contact template's
    /// configuration: the REST URL, or the SOAP WSDL address, service and method.
    /// </summary>
    internal class AFAdapter : IAFAdapter
    {
        private readonly AFNotificationRuleSubscriber _subscriber;

        public AFAdapter(AFNotificationRuleSubscriber subscriber)
        {
            _subscriber = subscriber;
        }

        public EndpointConfigurationInfo GetEndpointConfiguration()
        {
            AFNotificationContactTemplate template = _subscriber?.ContactTemplate;
            // No subscriber or no contact template yields null rather than an empty configuration.
            if (template == null)
                return null;

            // A null configuration string is parsed as empty, so every lookup below finds no key.
            var config = new ANConfigStringParser(template.ConfigString ?? string.Empty);
            bool isRest = string.Equals(config.GetValue("Style"), "REST", StringComparison.OrdinalIgnoreCase);
            // Parsed case-insensitively; a missing or unknown option falls back to Windows.
            if (!Enum.TryParse(config.GetValue(DeliveryChannelConfigConstants.AuthenticationOption), true, out WebServiceAuthenticationMode authentication))
                authentication = WebServiceAuthenticationMode.Windows;

            return new EndpointConfigurationInfo
            {
                Name = template.Name,
                ContactTemplateId = template.ID,
                ContactTemplateConfigString = template.ConfigString,
                NotificationRuleOrTemplateID = _subscriber.NotificationRule?.ID ?? _subscriber.NotificationRuleTemplate?.ID ?? Guid.Empty,
                WebServiceAddress = isRest ? config.GetValue("Url") : config.GetValue(DeliveryChannelConfigConstants.WebServiceURL),
                WebServiceName = config.GetValue(DeliveryChannelConfigConstants.WebServiceName),
                WebMethodName = config.GetValue(DeliveryChannelConfigConstants.WebServiceMethod),
                AuthenticationOption = authentication
            };
        }
    }
}
