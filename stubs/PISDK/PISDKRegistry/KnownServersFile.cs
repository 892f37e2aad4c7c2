// Stand-in for the COM client library's known-servers table (its registry hive): the file servers.xml under
// the stand-in's directory (setting PISDK_STANDIN_DIR, else "PISDK" under the user's local application data).
// Root <servers default=".." changes=".."> with <server name path id ...> and <alias name server> entries;
// at first it holds only this machine. Shared, by linking this file, by the registry object built into
// 024 (stubs/PISDK/PISDKRegistry) and the one built into OSIsoft.PI.Net for 059 (stubs/PISDKReg), so both
// see the servers the COM client stand-in (stubs/PISDK/PISDK, Archive.cs) keeps in the same file.
namespace PISDKStandIn
{
    using System;
    using System.IO;
    using System.Xml.Linq;

    internal static class KnownServersFile
    {
        internal const string DirectorySetting = "PISDK_STANDIN_DIR";

        private static readonly object Lock = new object();

        internal static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(DirectorySetting);
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PISDK");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The known servers: name, then the attributes kept for it.</summary>
        internal static XDocument Load()
        {
            lock (Lock)
            {
                string file = Path.Combine(Root, "servers.xml");
                if (File.Exists(file))
                    return XDocument.Load(file);
                string here = Environment.MachineName;
                XDocument first = new XDocument(new XElement("servers", new XAttribute("default", here),
                    new XElement("server", new XAttribute("name", here), new XAttribute("path", here), new XAttribute("id", Guid.NewGuid().ToString()))));
                // Kept at once, so the server keeps the ID it was given.
                first.Save(file);
                return first;
            }
        }

        internal static void Save(XDocument servers)
        {
            lock (Lock)
            {
                XElement root = servers.Root;
                root.SetAttributeValue("changes", (int)(root.Attribute("changes") ?? new XAttribute("changes", 0)) + 1);
                servers.Save(Path.Combine(Root, "servers.xml"));
            }
        }

        /// <summary>How often the known servers were changed (it only grows).</summary>
        internal static int Changes
        {
            get { return (int)(Load().Root.Attribute("changes") ?? new XAttribute("changes", 0)); }
        }
    }
}
