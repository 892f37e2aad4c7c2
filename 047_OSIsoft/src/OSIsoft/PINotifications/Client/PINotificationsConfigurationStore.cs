/*
 * Loads the notifications client configuration from an AF attribute holding JSON, once, at
 * construction, and builds WCF channel factories from its host name. The attribute is found by
 * path on the given PISystem. A missing attribute or an empty value yields a configuration with no
 * host, which GetChannelFactory turns into an app-config endpoint. A stored host of "." is
 * replaced with the DNS name of the PISystem's own host.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.PINotifications.Client
{
    class PINotificationsConfigurationStore : IPINotificationsConfigurationStore, IWCFClientConfigurator<IClientToManagerWCFContract>
    {
        /// <summary>
        /// In AF path syntax, the part after | names the attribute on the element at the path
        /// before it.
        /// </summary>
        const string DefaultPath = "\\Configuration\\OSIsoft\\PIANO\\Notifications\\Service|Configuration";

        PISystem _piSystem;
        ClientConfiguration _configuration;
        string _storePath;

        public PINotificationsConfigurationStore(PISystem piSystem)
            : this(piSystem, DefaultPath)
        {
        }

        internal PINotificationsConfigurationStore(PISystem piSystem, string storePath)
        {
            if (piSystem == null)
            {
                throw new ArgumentNullException(nameof(piSystem));
            }
            if (string.IsNullOrEmpty(storePath))
            {
                throw new ArgumentNullException(nameof(storePath));
            }
            _piSystem = piSystem;
            _storePath = storePath;
            // This must run last, because GetConfiguration reads PISystem and StorePath, so both
            // fields need to be set first. Errors from the attribute lookup, the JSON parse or DNS
            // resolution all surface from this constructor.
            _configuration = GetConfiguration();
        }

        public PISystem PISystem
        {
            get { return _piSystem; }
        }

        public ClientConfiguration Configuration
        {
            get { return _configuration; }
        }

        public string StorePath
        {
            get { return _storePath; }
        }

        public ChannelFactory<IClientToManagerWCFContract> GetChannelFactory()
        {
            // Uses the host captured at construction, so later edits to the attribute are not seen
            // by this instance.
            return PINotificationsWCFConfigurator.GetChannelFactory(_configuration.HostName);
        }
        
        private ClientConfiguration GetConfiguration()
        {
            AFAttribute attribute = AFAttribute.FindAttribute(StorePath, PISystem);
            if (attribute != null)
            {
                // The attribute must hold a JSON string. A non-string, null or empty value yields an
                // empty configuration; JSON null gives a null configuration, and setting its host throws.
                string json = attribute.GetValue().Value as string;
                if (string.IsNullOrEmpty(json))
                    return new ClientConfiguration();
                ClientConfiguration configuration = JsonConvert.DeserializeObject<ClientConfiguration>(json);
                configuration.HostName = PINotificationsWCFConfigurator.GetRegisteredHostName(PISystem, configuration.HostName);
                return configuration;
            }
            return new ClientConfiguration();
        }
    }
}
