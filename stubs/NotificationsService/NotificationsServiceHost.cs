// Hosts the notifications service stand-in the way the real service is reached: net.tcp on port 5468 at
// this machine's full name, with the address and binding of 047's PINotificationsWCFConfigurator. Clients
// find the service through the setting \Configuration\OSIsoft\PIANO\Notifications\Service|Configuration
// ({"HostName": ...}) on the asset server; Register points it at this machine. Mono has no Windows
// transport security for WCF, so both ends must run with PINOTIFICATIONS_WCF_SECURITY=None.
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.PINotifications.WCF;

namespace NotificationsServiceStandIn
{
    public sealed class NotificationsServiceHost : IDisposable
    {
        // Elements below the database "Configuration" (the setting's path \Configuration\OSIsoft\...).
        private const string ConfigurationElementPath = @"OSIsoft\PIANO\Notifications\Service";
        private const string ConfigurationAttributeName = "Configuration";

        private readonly ServiceHost _host;

        public NotificationsServiceHost(PISystem system)
        {
            Service = new NotificationsService(system);
            _host = new ServiceHost(Service);
            PINotificationsWCFConfigurator.ConfigureServiceHost(_host);
            _host.Open();
        }

        public NotificationsService Service { get; }

        public Uri Address => _host.Description.Endpoints[0].Address.Uri;

        /// <summary>
        /// Writes the client setting of the system so that its notification clients connect to the service
        /// on this machine.
        /// </summary>
        public static void Register(PISystem system)
        {
            AFDatabase configuration = system.Databases["Configuration"] ?? system.Databases.Add("Configuration");
            AFElement element = null;
            AFElements level = configuration.Elements;
            foreach (string name in ConfigurationElementPath.Split('\\'))
            {
                element = level[name] ?? level.Add(name);
                level = element.Elements;
            }
            AFAttribute attribute = element.Attributes[ConfigurationAttributeName] ?? element.Attributes.Add(ConfigurationAttributeName);
            attribute.Type = typeof(string);
            attribute.SetValue(new AFValue(JsonConvert.SerializeObject(new { HostName = PINotificationsWCFConfigurator.GetFullMachineNameOfService() })));
            configuration.CheckIn();
        }

        public void Dispose()
        {
            try
            {
                _host.Close();
            }
            catch (CommunicationException)
            {
                _host.Abort();
            }
        }
    }
}
