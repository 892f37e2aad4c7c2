// Stand-in for the Windows service control manager: the table of installed services it keeps.
// Under one directory (setting SERVICES_STANDIN_DIR, else "Services" under the user's local
// application data) services.xml holds each installed service (name, display name, program, start
// type, state, logon account, the services it depends on) and the rights granted to accounts.
// With no file, no service is installed. Start types and states are the Win32 numbers.
namespace Services
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    internal static class ServiceTable
    {
        internal const string DirectorySetting = "SERVICES_STANDIN_DIR";

        internal const int Stopped = 1;
        internal const int Running = 4;
        internal const int Disabled = 4;

        internal const int ERROR_SERVICE_DISABLED = 1058;
        internal const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;
        internal const int ERROR_SERVICE_ALREADY_RUNNING = 1056;
        internal const int ERROR_SERVICE_NOT_ACTIVE = 1062;
        internal const int ERROR_SERVICE_EXISTS = 1073;

        private static readonly object Lock = new object();

        private static string FileName
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(DirectorySetting);
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Services");
                return Path.Combine(dir, "services.xml");
            }
        }

        internal static XDocument Load()
        {
            lock (Lock)
            {
                string file = FileName;
                return File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("services"));
            }
        }

        internal static void Save(XDocument table)
        {
            lock (Lock)
            {
                string file = FileName;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                table.Save(file);
            }
        }

        /// <summary>The entry of an installed service by its name or display name, or null.</summary>
        internal static XElement Find(XDocument table, string name)
        {
            return table.Root.Elements("service").FirstOrDefault(s =>
                string.Equals((string)s.Attribute("name"), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)s.Attribute("displayName"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Reads one service, or throws the error the service control manager gives for a missing one.</summary>
        internal static XElement Get(XDocument table, string name)
        {
            XElement entry = Find(table, name);
            if (entry == null)
                throw new Win32Exception(ERROR_SERVICE_DOES_NOT_EXIST);
            return entry;
        }

        /// <summary>Starts a service: it must exist, not be disabled and not run already.</summary>
        internal static void Start(string name)
        {
            XDocument table = Load();
            XElement entry = Get(table, name);
            if ((int)entry.Attribute("startType") == Disabled)
                throw new Win32Exception(ERROR_SERVICE_DISABLED);
            if ((int)entry.Attribute("state") == Running)
                throw new Win32Exception(ERROR_SERVICE_ALREADY_RUNNING);
            entry.SetAttributeValue("state", Running);
            Save(table);
        }

        /// <summary>Stops a running service, and before it the running services that depend on it.</summary>
        internal static void Stop(string name)
        {
            XDocument table = Load();
            XElement entry = Get(table, name);
            if ((int)entry.Attribute("state") == Stopped)
                throw new Win32Exception(ERROR_SERVICE_NOT_ACTIVE);
            foreach (XElement dependent in Dependents(table, (string)entry.Attribute("name")))
                dependent.SetAttributeValue("state", Stopped);
            entry.SetAttributeValue("state", Stopped);
            Save(table);
        }

        internal static string[] DependsOn(XElement entry)
        {
            return ((string)entry.Attribute("dependsOn") ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static XElement[] Dependents(XDocument table, string name)
        {
            return table.Root.Elements("service").Where(s => DependsOn(s).Contains(name, StringComparer.OrdinalIgnoreCase)).ToArray();
        }
    }
}
