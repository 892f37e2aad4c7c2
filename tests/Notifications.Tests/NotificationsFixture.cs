using System;
using System.IO;
using System.Windows.Forms;
using NotificationsServiceStandIn;
using OSIsoft.AF;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.WCF;
using SmtpSinkStandIn;
using WebEndpointsStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Notifications.Tests
{
    /// <summary>
    /// One asset server (stand-in, own name and store folder) whose notification client setting points at the
    /// notifications service stand-in on this machine (net.tcp 5468, no Windows security under Mono), an SMTP
    /// sink and the local REST/SOAP endpoints, shared by all tests.
    /// </summary>
    public sealed class NotificationsFixture : IDisposable
    {
        private readonly string _host = "notif-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "notifications-tests");

        public NotificationsFixture()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            Environment.SetEnvironmentVariable("PINOTIFICATIONS_WCF_SECURITY", "None");
            // The library loads a plug-in from its download folder when a copy of the same version is there (every
            // build here is 0.0.0.0): drop an earlier build's copies of the channels the tests register.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            foreach (Type channel in new[] { typeof(OSIsoft.AF.Notification.DeliveryChannel.Email), typeof(OSIsoft.AF.Notification.DeliveryChannel.WebService) })
            {
                foreach (string copy in Directory.Exists(downloads) ? Directory.GetFiles(downloads, Path.GetFileName(channel.Assembly.Location), SearchOption.AllDirectories) : new string[0])
                {
                    File.Delete(copy);
                }
            }

            var systems = new PISystems();
            Server = systems[_host] ?? systems.Add(_host);
            Server.Connect();
            NotificationsServiceHost.Register(Server);
            // Editors of channels without a contact template fall back to the default system.
            systems.DefaultPISystem = Server;

            Service = new NotificationsServiceHost(Server);
            Smtp = new SmtpSink(0, null);
            Web = new WebEndpoint(0);
        }

        public PISystem Server { get; }
        public NotificationsServiceHost Service { get; }
        public SmtpSink Smtp { get; }
        public WebEndpoint Web { get; }

        /// <summary>
        /// The client the plug-ins' editors create: it finds the service through the system's setting.
        /// </summary>
        public IClientToManagerWCFContract CreateClient()
        {
            return new PINotificationsWCFClient(new PINotificationsConfigurationStore(Server));
        }

        /// <summary>
        /// Processes window messages until the condition holds or the timeout passes.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            T found = FindOrNull<T>(parent, name);
            Assert.True(found != null, "No " + typeof(T).Name + " named " + name);
            return found;
        }

        private static T FindOrNull<T>(Control parent, string name) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T match && child.Name == name)
                    return match;
                if (child.HasChildren && FindOrNull<T>(child, name) is T inner)
                    return inner;
            }
            return null;
        }

        public void Dispose()
        {
            Web.Dispose();
            Smtp.Dispose();
            Service.Dispose();
            new PISystems().Remove(_host);
            try { Directory.Delete(Path.Combine(_data, _host), true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("Notifications")]
    public sealed class NotificationsCollection : ICollectionFixture<NotificationsFixture>
    {
    }
}
