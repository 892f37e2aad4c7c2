using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AFExplorer;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.AFExplorer;

namespace NotificationsUI.Tests
{
    /// <summary>
    /// A server of the asset server stand-in that only this test uses (its own host name, store and known-server
    /// list in a temporary folder), holding database Plant, and the explorer window opened on it.
    /// </summary>
    public sealed class ContactsFixture : IDisposable
    {
        internal static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        internal readonly string Host = "contacts-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        internal readonly string Folder;

        public ContactsFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "notificationsui-tests", Host);
            string config = Path.Combine(Folder, "config", "OSIsoft", "AF");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(Folder, "store"));

            var systems = new PISystems(true);
            PISystem system = systems.Contains(Host) ? systems[Host] : systems.Add(Host);
            system.Connect();
            system.Databases.Add("Plant");
            system.CheckIn();
        }

        /// <summary>The test's database, read through a new PISystems instance.</summary>
        internal AFDatabase Database()
        {
            PISystem system = new PISystems(true)[Host];
            system.Connect();
            return system.Databases["Plant"];
        }

        /// <summary>The names of the system's notification contact templates, read through a new PISystems instance.</summary>
        internal string[] ContactNamesOnServer()
        {
            PISystem system = new PISystems(true)[Host];
            system.Connect();
            return system.NotificationContactTemplates.Cast<AFNotificationContactTemplate>().Select(t => t.Name).ToArray();
        }

        /// <summary>Creates the main window as Program.Main does (plug-ins from the program's folder) on a navigator and shows it.</summary>
        internal frmAFExplorer ShowExplorer(string navigator)
        {
            PluginServices.FindPlugins(Bin, false);
            var explorer = new frmAFExplorer(Database(), navigator, null, null, false, false);
            explorer.Show();
            return explorer;
        }

        /// <summary>Pumps the window messages until the condition holds or the time is up.</summary>
        internal static bool PumpUntil(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
