// Stand-in for the PI Notifications service's client contract (IClientToManagerWCFContract): status
// answers, test sends of delivery channels ("Email": a message through SmtpClient) and of delivery formats
// ("WebService": the format's parameters resolved by 019's WebServiceContentEvaluator and sent with 047's
// REST or SOAP client), and credentials received encrypted with this service's RSA key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.ServiceModel;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Notification.DeliveryChannel;
using OSIsoft.AN;
using OSIsoft.AN.Constant;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.WCF;
using OSIsoft.PINotifications.WebService;
using OSIsoft.PINotifications.WebService.Rest;
using OSIsoft.PINotifications.WebService.Soap;

namespace NotificationsServiceStandIn
{
    /// <summary>
    /// Answers status calls with fixed values: status "Running", zero running notifications and
    /// empty runtime-status pages. The test calls send for real, and each one turns any exception
    /// into a failed response that carries its message. For e-mail, each SMTP setting comes from
    /// the request's config string first; otherwise it comes from the asset server's global e-mail
    /// settings, using the backup server's settings when the host override is "Backup". With no
    /// asset server, those settings are null and the content comes from sample data.
    /// Basic-authentication credentials come from the shared CredentialStore, under
    /// "email.primary", "email.backup" or the contact template id.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class NotificationsService : IClientToManagerWCFContract
    {
        // Property keys of a web-service format, as WebServiceFormatEditorViewModel writes them.
        private const string BodyParameterPrefix = "parameter:";
        private const string HeaderParameterPrefix = "header:";

        private readonly PISystem _system;
        private readonly CredentialStore _credentials = new CredentialStore();
        private readonly SoapWebServiceClient _soapClient = new SoapWebServiceClient();

        /// <summary>
        /// system: the asset server whose notification configuration (global e-mail settings, rules and
        /// templates) the service reads; may be null.
        /// </summary>
        public NotificationsService(PISystem system)
        {
            _system = system;
        }

        public CredentialStore Credentials => _credentials;

        public ServiceStatus GetServiceStatus()
        {
            return new ServiceStatus
            {
                Host = Dns.GetHostName(),
                Status = "Running",
                Version = typeof(NotificationsService).Assembly.GetName().Version.ToString(),
                LastUpdateTime = DateTime.UtcNow
            };
        }

        public ServiceDiagnostics GetServiceDiagnostics()
        {
            return new ServiceDiagnostics { Status = "Running", RunningNotificationCount = 0, StartupTimings = new List<Timing>() };
        }

        // The stand-in runs no notification rules, so it has no runtime status to report.
        public PagedResult<RuntimeStatus> GetNotificationRuntimeStatusByElement(Guid elementId, int page, int pageSize)
        {
            return new PagedResult<RuntimeStatus>();
        }

        public NotificationRuntimeStatusResponse GetNotificationRuntimeStatusByID(NotificationRuntimeStatusGuids guids)
        {
            return new NotificationRuntimeStatusResponse { Status = new List<RuntimeStatus>() };
        }

        public PagedResult<RuntimeStatus> GetNotificationsRuntimeStatusByDatabase(Guid databaseId, int page, int pageSize, string status)
        {
            return new PagedResult<RuntimeStatus>();
        }

        public TestDeliveryChannelResponse TestDeliveryChannel(string channelName, TestDeliveryChannelRequest request)
        {
            try
            {
                if (!string.Equals(channelName, "Email", StringComparison.OrdinalIgnoreCase))
                    return new TestDeliveryChannelResponse { IsSuccessful = false, Error = "The stand-in service cannot test the delivery channel '" + channelName + "'." };
                SendTestEmail(new ANConfigStringParser(request?.ConfigString ?? string.Empty));
                return new TestDeliveryChannelResponse { IsSuccessful = true };
            }
            catch (Exception ex)
            {
                return new TestDeliveryChannelResponse { IsSuccessful = false, Error = ex.Message };
            }
        }

        public TestDeliveryFormatResponse TestDeliveryFormat(string channelName, TestDeliveryFormatRequest request)
        {
            try
            {
                if (!string.Equals(channelName, "WebService", StringComparison.OrdinalIgnoreCase))
                    return new TestDeliveryFormatResponse { IsSuccessful = false, Error = "The stand-in service cannot test formats of the delivery channel '" + channelName + "'." };
                SendToWebService(request);
                return new TestDeliveryFormatResponse { IsSuccessful = true };
            }
            catch (Exception ex)
            {
                return new TestDeliveryFormatResponse { IsSuccessful = false, Error = ex.Message };
            }
        }

        public PublicKeyResponse GetPublicKey()
        {
            return _credentials.GetPublicKey();
        }

        public SetCredentialResponse SetCredential(SetCredentialRequest request)
        {
            return _credentials.SetCredential(request);
        }

        private void SendTestEmail(ANConfigStringParser config)
        {
            bool backup = string.Equals(config.GetValue(DeliveryChannelConfigConstants.SMTPHostOverride), "Backup", StringComparison.OrdinalIgnoreCase);
            string server = config.GetValue(DeliveryChannelConfigConstants.SMTPServerOverride)
                ?? GetEmailSetting(backup ? EmailParameters.BackupSMTPServer : EmailParameters.SMTPServer);
            string portText = config.GetValue(DeliveryChannelConfigConstants.SMTPServerPortOverride)
                ?? GetEmailSetting(backup ? EmailParameters.BackupSMTPServerPort : EmailParameters.SMTPServerPort);
            string to = config.GetValue(DeliveryChannelConfigConstants.ToEmail);
            string from = bool.TryParse(config.GetValue(DeliveryChannelConfigConstants.UseGlobalFromEmail), out bool useGlobal) && useGlobal
                ? GetEmailSetting(EmailParameters.SenderEmail)
                : config.GetValue(DeliveryChannelConfigConstants.FromEmail) ?? GetEmailSetting(EmailParameters.SenderEmail);

            if (string.IsNullOrEmpty(server))
                throw new InvalidOperationException("No SMTP server is configured.");
            if (string.IsNullOrEmpty(to))
                throw new InvalidOperationException("The test message has no recipient.");
            if (string.IsNullOrEmpty(from))
                throw new InvalidOperationException("The test message has no sender.");

            using (var client = new SmtpClient(server, int.TryParse(portText, out int port) ? port : 25))
            using (var message = new MailMessage(from, to))
            {
                client.EnableSsl = bool.TryParse(config.GetValue(DeliveryChannelConfigConstants.SMTPServerSSLOverride), out bool ssl) && ssl;
                string authMethod = GetEmailSetting(backup ? "BackupSMTPServerAuthMethod" : "SMTPServerAuthMethod");
                if (string.Equals(authMethod, "Basic", StringComparison.OrdinalIgnoreCase))
                    client.Credentials = _credentials.Get(backup ? "email.backup" : "email.primary");
                message.Subject = config.GetValue(DeliveryChannelConfigConstants.Subject) ?? "PI Notifications test";
                message.Body = "This is a test message sent by the PI Notifications service (stand-in) through " + server + ".";
                client.Send(message);
            }
        }

        private string GetEmailSetting(string name)
        {
            if (_system == null)
                return null;
            return ANConfigurationManager.ContainsString(_system, AFPlugIn.PlugInType.DeliveryChannel, DeliveryChannelIDs.Email, name)
                ? ANConfigurationManager.GetString(_system, AFPlugIn.PlugInType.DeliveryChannel, DeliveryChannelIDs.Email, name)
                : null;
        }

        private void SendToWebService(TestDeliveryFormatRequest request)
        {
            var config = new ANConfigStringParser(request.ConfigString ?? string.Empty);
            IContentResolver resolver = CreateResolver(request.NotificationRuleOrTemplateId);

            var body = new Dictionary<ParameterPath, object>();
            var headers = new Dictionary<string, ICollection<object>>();
            foreach (KeyValuePair<string, string> property in request.Properties ?? new Dictionary<string, string>())
            {
                if (property.Key.StartsWith(BodyParameterPrefix, StringComparison.Ordinal))
                {
                    string name = property.Key.Substring(BodyParameterPrefix.Length);
                    if (name.Length > 0)
                        body[ParameterPath.Parse(name)] = WebServiceContentEvaluator.GetValue(property.Value, resolver);
                }
                else if (property.Key.StartsWith(HeaderParameterPrefix, StringComparison.Ordinal))
                {
                    headers[property.Key.Substring(HeaderParameterPrefix.Length)] = WebServiceContentEvaluator.GetValueList(property.Value, resolver);
                }
            }

            ICredentials credentials = GetWebServiceCredentials(config, request.NotificationContactTemplateId);
            if (string.Equals(config.GetValue("Style"), "REST", StringComparison.OrdinalIgnoreCase))
            {
                var restConfig = new RestConfiguration { Uri = config.GetValue("Url"), HttpMethod = config.GetValue("HttpMethod") ?? "POST" };
                new RestWebServiceClient().Send(restConfig, headers, body, credentials);
            }
            else
            {
                _soapClient.Execute(config.GetValue(DeliveryChannelConfigConstants.WebServiceURL),
                    config.GetValue(DeliveryChannelConfigConstants.WebServiceName),
                    config.GetValue(DeliveryChannelConfigConstants.WebServiceMethod),
                    body, credentials);
            }
        }

        private ICredentials GetWebServiceCredentials(ANConfigStringParser config, Guid contactTemplateId)
        {
            if (!Enum.TryParse(config.GetValue(DeliveryChannelConfigConstants.AuthenticationOption), true, out WebServiceAuthenticationMode mode))
                mode = WebServiceAuthenticationMode.Windows;
            switch (mode)
            {
                case WebServiceAuthenticationMode.Anonymous:
                    return null;
                case WebServiceAuthenticationMode.Basic:
                    // CredentialForm stores a contact's credential under the contact (template) id.
                    return _credentials.Get(contactTemplateId.ToString())
                        ?? throw new InvalidOperationException("No credential is stored for the contact " + contactTemplateId + ".");
                default:
                    return CredentialCache.DefaultCredentials;
            }
        }

        /// <summary>
        /// Content of the rule or template the format belongs to when it is found on the asset server;
        /// otherwise the sample content every system has.
        /// </summary>
        private IContentResolver CreateResolver(Guid notificationRuleOrTemplateId)
        {
            var builder = new ContentResolverBuilder();
            ContentResolverBuilder.AddStandardAssemblies(builder);

            IContentObjectProvider provider = null;
            if (_system != null && notificationRuleOrTemplateId != Guid.Empty)
            {
                AFNotificationRule rule = AFNotificationRule.FindNotificationRule(_system, notificationRuleOrTemplateId);
                AFNotificationRuleTemplate template = rule == null ? AFNotificationRuleTemplate.FindNotificationRuleTemplate(_system, notificationRuleOrTemplateId) : null;
                if (rule != null)
                    provider = new ContentObjectProvider(_system, rule.Database, rule);
                else if (template != null)
                    provider = new ContentObjectProvider(_system, template.Database, template);
            }
            provider = provider ?? new GlobalDummyContentObjectProvider(_system);

            var runtimeInfo = new NotificationRuntimeInfo { TriggerTime = OSIsoft.AF.Time.AFTime.Now, EvaluationTime = OSIsoft.AF.Time.AFTime.Now };
            return builder.CreateResolver(provider, new ContentConfigurationStore(_system), runtimeInfo, new Dictionary<string, object>());
        }
    }
}
