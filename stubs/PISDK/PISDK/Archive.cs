// Stand-in for the COM client library (PISDK) and the data archive servers it talks to: the small
// archive the stand-in keeps on this machine. Under one directory (setting PISDK_STANDIN_DIR, else
// "PISDK" under the user's local application data) it keeps servers.xml, the known servers and which
// is the default (at first only this machine), and per server <name>.xml with its points, their
// attributes and recorded values, and its module database, plus <name>.log, its message log, and
// pisdk.log, the library's own log.
namespace PISDK
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;

    internal static class Archive
    {
        internal const string DirectorySetting = "PISDK_STANDIN_DIR";

        private static readonly object Lock = new object();

        internal static string Root
        {
            get { return PISDKStandIn.KnownServersFile.Root; }
        }

        /// <summary>The known servers (servers.xml, shared with the registry objects).</summary>
        internal static XDocument LoadServers()
        {
            return PISDKStandIn.KnownServersFile.Load();
        }

        internal static void SaveServers(XDocument servers)
        {
            PISDKStandIn.KnownServersFile.Save(servers);
        }

        /// <summary>How often the known servers were changed (it only grows).</summary>
        internal static int ServerChanges
        {
            get { return PISDKStandIn.KnownServersFile.Changes; }
        }

        internal static XDocument LoadServer(string name)
        {
            lock (Lock)
            {
                string file = ServerFile(name);
                if (File.Exists(file))
                    return XDocument.Load(file);
                // A new module database holds the system's own root module, %OSI; it is kept at
                // once, so it keeps its ID.
                XDocument archive = new XDocument(new XElement("archive", new XElement("points"), new XElement("modules",
                    new XElement("module", new XAttribute("id", Guid.NewGuid().ToString()), new XAttribute("name", "%OSI"),
                        new XAttribute("created", Times.Now.ToString("R", CultureInfo.InvariantCulture))))));
                archive.Save(file);
                return archive;
            }
        }

        internal static void SaveServer(string name, XDocument archive)
        {
            lock (Lock)
            {
                archive.Save(ServerFile(name));
            }
        }

        internal static string ServerFile(string name)
        {
            return Path.Combine(Root, SafeName(name) + ".xml");
        }

        internal static string LogFile(string server)
        {
            return Path.Combine(Root, server == null ? "pisdk.log" : SafeName(server) + ".log");
        }

        internal static void AppendLog(string server, string line)
        {
            lock (Lock)
            {
                File.AppendAllText(LogFile(server), line + Environment.NewLine);
            }
        }

        internal static string[] ReadLog(string server)
        {
            lock (Lock)
            {
                string file = LogFile(server);
                return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            }
        }

        private static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name.ToLowerInvariant();
        }

        /// <summary>A value as the archive writes it: its kind, then its text.</summary>
        internal static string WriteValue(object value)
        {
            if (value == null)
                return "n:";
            DigitalState state = value as DigitalState;
            if (state != null)
                return "ds:" + state.Code.ToString(CultureInfo.InvariantCulture) + ":" + state.Name;
            if (value is string)
                return "s:" + value;
            if (value is int || value is short || value is long)
                return "i:" + Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            return "d:" + Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
        }

        internal static object ReadValue(string text)
        {
            int colon = text.IndexOf(':');
            string kind = text.Substring(0, colon), rest = text.Substring(colon + 1);
            switch (kind)
            {
                case "s": return rest;
                case "i": return (int)long.Parse(rest, CultureInfo.InvariantCulture);
                case "d": return double.Parse(rest, CultureInfo.InvariantCulture);
                case "ds":
                    int sep = rest.IndexOf(':');
                    return new DigitalStateItem(rest.Substring(sep + 1), int.Parse(rest.Substring(0, sep), CultureInfo.InvariantCulture));
                default: return null;
            }
        }

        internal static COMException NotFound(string what)
        {
            return new COMException(what + " not found", unchecked((int)0x8002802B));
        }

        internal static COMException Invalid(string what)
        {
            return new COMException(what, unchecked((int)0x80070057));
        }
    }

    /// <summary>Turns the time arguments the library takes (a PITime, a time string, a DateTime, seconds) into UTC seconds.</summary>
    internal static class Times
    {
        internal static double Seconds(object time)
        {
            PITimeServer.PITime pitime = time as PITimeServer.PITime;
            if (pitime != null)
                return pitime.UTCSeconds;
            string text = time as string;
            if (text != null)
                return new PITimeServer.PITimeFormatClass { InputString = text }.UTCSeconds;
            if (time is DateTime)
            {
                DateTime date = (DateTime)time;
                return (date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
            if (time == null)
                throw Archive.Invalid("A time is required");
            return Convert.ToDouble(time, CultureInfo.InvariantCulture);
        }

        internal static PITimeServer.PITime Time(double seconds)
        {
            return new PITimeServer.PITimeClass { UTCSeconds = seconds };
        }

        internal static double Now
        {
            get { return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }
        }
    }
}
