// Stand-in for the COM client library's registry object (PISDKRegistry.PISDKReg, PISDKRegistryLib.PISDKReg)
// that 059 creates to read and edit the known servers. It is built into OSIsoft.PI.Net in place of 059's
// [ComImport] shell PISDKRegClass (symbol PISDKREG_STANDIN, set by 060_PI/OSIsoft.PI.Net.csproj). The known
// servers live in the COM client stand-in's servers.xml (stubs/PISDK/PISDKRegistry/KnownServersFile.cs): the
// server entries (name, path, id, port, user, connectiontype) and <alias name server> entries both stand-ins
// read, plus what only the registry object keeps: per-server timeouts, priority, collective data, the current
// user's default server (attribute userdefault) and the library's own keys (element sdkkeys).
namespace PISDKRegistry
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKStandIn;

    [ClassInterface(ClassInterfaceType.None)]
    public class PISDKRegClass : PISDKReg, IPISDKReg3, PISDKRegistryLib.PISDKReg
    {
        /// <summary>The change count when the table was last read (Load, Refresh).</summary>
        private int _readChanges = KnownServersFile.Changes;

        public ISDKServers Servers
        {
            get { return new SDKServersObject(); }
        }

        public ISDKCurrentUser CurrentUser
        {
            get { return new SDKCurrentUserObject(); }
        }

        public object GetSDKVersionKey(string SDKValueName)
        {
            XElement keys = KnownServersFile.Load().Root.Element("sdkkeys");
            XAttribute value = keys == null ? null : keys.Attribute(SDKValueName);
            if (value == null)
                throw KnownServers.NotFound("Key " + SDKValueName);
            return KnownServers.ReadValue(value.Value);
        }

        public void SetSDKVersionKey(string SDKValueName, ref object SDKKeyValue)
        {
            XDocument servers = KnownServersFile.Load();
            XElement keys = servers.Root.Element("sdkkeys");
            if (keys == null)
                servers.Root.Add(keys = new XElement("sdkkeys"));
            keys.SetAttributeValue(SDKValueName, KnownServers.WriteValue(SDKKeyValue));
            KnownServersFile.Save(servers);
        }

        public void Load()
        {
            _readChanges = KnownServersFile.Changes;
        }

        public void DeferRegUnload(int deferRegUnloadValue)
        {
            // Every call reads the file, so there is nothing held that could be unloaded.
        }

        public int RegChangedCtr
        {
            get { return _readChanges; }
        }

        public void GetRegDirtyStatus(out int eventCount)
        {
            eventCount = KnownServersFile.Changes;
        }

        /// <summary>
        /// The hives argument is ignored and nothing is re-read, because every member here reads
        /// servers.xml anew; the call only records the current change count, whereas the library
        /// reloads the registry hives it is given.
        /// </summary>
        public void Refresh(PISDKRegistryLib.HiveTypeConstants hives)
        {
            _readChanges = KnownServersFile.Changes;
        }
    }

    /// <summary>Lookups and value texts of the known-servers table.</summary>
    internal static class KnownServers
    {
        internal static XElement FindServer(XDocument servers, string name)
        {
            return servers.Root.Elements("server").FirstOrDefault(s => string.Equals((string)s.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        internal static XElement FindAlias(XDocument servers, string name)
        {
            return servers.Root.Elements("alias").FirstOrDefault(a => string.Equals((string)a.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A value as the table keeps it: "i:" and a number, or "s:" and a text.</summary>
        internal static string WriteValue(object value)
        {
            if (value is int || value is short || value is long || value is bool)
                return "i:" + Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            return "s:" + Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static object ReadValue(string text)
        {
            if (text.StartsWith("i:", StringComparison.Ordinal))
                return int.Parse(text.Substring(2), CultureInfo.InvariantCulture);
            return text.StartsWith("s:", StringComparison.Ordinal) ? text.Substring(2) : text;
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

    /// <summary>The known servers.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class SDKServersObject : ISDKServers
    {
        public SDKRegCollection ServerAliases
        {
            get { return new SDKAliasesObject(); }
        }

        public sdkServer AddServer(string srvName, string srvPath, string DefaultUser, string ServerID, bool IsConfirmed, bool IsDefault, int portNo,
            string SrvType, string ConfigStr)
        {
            XDocument servers = KnownServersFile.Load();
            if (string.IsNullOrWhiteSpace(srvName))
                throw KnownServers.Invalid("A server name is required");
            if (KnownServers.FindServer(servers, srvName) != null)
                throw KnownServers.Invalid("Server " + srvName + " is already in the known servers table");
            servers.Root.Add(new XElement("server", new XAttribute("name", srvName), new XAttribute("path", srvPath ?? ""),
                new XAttribute("id", string.IsNullOrWhiteSpace(ServerID) ? "0" : ServerID), new XAttribute("port", portNo),
                new XAttribute("user", DefaultUser ?? ""), new XAttribute("connectiontype", SrvType ?? ""),
                new XAttribute("confirmed", IsConfirmed ? 1 : 0), new XAttribute("configstring", ConfigStr ?? "")));
            if (IsDefault)
                servers.Root.SetAttributeValue("default", srvName);
            KnownServersFile.Save(servers);
            return new SDKServerObject(srvName);
        }

        public void RemoveServer(string srvName)
        {
            XDocument servers = KnownServersFile.Load();
            XElement entry = KnownServers.FindServer(servers, srvName);
            if (entry == null)
                throw KnownServers.NotFound("Server " + srvName);
            entry.Remove();
            KnownServersFile.Save(servers);
        }

        public string DefaultServer
        {
            get { return (string)KnownServersFile.Load().Root.Attribute("default") ?? string.Empty; }
            set { SetRoot("default", value); }
        }

        /// <summary>Seconds; 0 when not set.</summary>
        public int DefaultTimeout
        {
            get { return (int?)KnownServersFile.Load().Root.Attribute("timeout") ?? 0; }
            set { SetRoot("timeout", value); }
        }

        public int ConnectTimeout
        {
            get { return (int?)KnownServersFile.Load().Root.Attribute("connecttimeout") ?? 0; }
            set { SetRoot("connecttimeout", value); }
        }

        /// <summary>A server by its 1-based position or by its name.</summary>
        public sdkServer this[in object Index]
        {
            get
            {
                string name = Index as string;
                if (name != null)
                    return GetByName(name);
                XElement entry = KnownServersFile.Load().Root.Elements("server").ElementAtOrDefault(Convert.ToInt32(Index, CultureInfo.InvariantCulture) - 1);
                if (entry == null)
                    throw KnownServers.NotFound("Server " + Index);
                return new SDKServerObject((string)entry.Attribute("name"));
            }
        }

        public int Count
        {
            get { return KnownServersFile.Load().Root.Elements("server").Count(); }
        }

        public sdkServer GetByName(string ServerName)
        {
            XElement entry = KnownServers.FindServer(KnownServersFile.Load(), ServerName);
            if (entry == null)
                throw KnownServers.NotFound("Server " + ServerName);
            return new SDKServerObject((string)entry.Attribute("name"));
        }

        public Array Names
        {
            get { return KnownServersFile.Load().Root.Elements("server").Select(s => (object)(string)s.Attribute("name")).ToArray(); }
        }

        public IEnumerator GetEnumerator()
        {
            return KnownServersFile.Load().Root.Elements("server").Select(s => new SDKServerObject((string)s.Attribute("name"))).ToList().GetEnumerator();
        }

        private static void SetRoot(string attribute, object value)
        {
            XDocument servers = KnownServersFile.Load();
            servers.Root.SetAttributeValue(attribute, value);
            KnownServersFile.Save(servers);
        }
    }

    /// <summary>One known server; it reads and writes its entry on every call.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class SDKServerObject : sdkServer
    {
        private string _name;

        internal SDKServerObject(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return (string)Entry(KnownServersFile.Load()).Attribute("name"); }
            set
            {
                XDocument servers = KnownServersFile.Load();
                XElement entry = Entry(servers);
                XElement other = KnownServers.FindServer(servers, value);
                if (other != null && other != entry)
                    throw KnownServers.Invalid("Server " + value + " is already in the known servers table");
                if (string.Equals((string)servers.Root.Attribute("default"), _name, StringComparison.OrdinalIgnoreCase))
                    servers.Root.SetAttributeValue("default", value);
                entry.SetAttributeValue("name", value);
                KnownServersFile.Save(servers);
                _name = value;
            }
        }

        public string Path
        {
            get { return Text("path"); }
            set { Set("path", value); }
        }

        /// <summary>5450 unless the entry gives another.</summary>
        public int Port
        {
            get { return Number("port", 5450); }
            set { Set("port", value); }
        }

        /// <summary>"0" stands for no ID.</summary>
        public string ServerID
        {
            get { string id = Text("id"); return id.Length == 0 ? "0" : id; }
            set { Set("id", string.IsNullOrWhiteSpace(value) ? "0" : value); }
        }

        public string ConfigStr
        {
            get { return Text("configstring"); }
            set { Set("configstring", value); }
        }

        public bool IsDefault
        {
            get { return string.Equals((string)KnownServersFile.Load().Root.Attribute("default"), _name, StringComparison.OrdinalIgnoreCase); }
            set
            {
                XDocument servers = KnownServersFile.Load();
                Entry(servers);
                if (value)
                    servers.Root.SetAttributeValue("default", _name);
                else if (string.Equals((string)servers.Root.Attribute("default"), _name, StringComparison.OrdinalIgnoreCase))
                    servers.Root.SetAttributeValue("default", null);
                KnownServersFile.Save(servers);
            }
        }

        public bool IsConfirmed
        {
            get { return Number("confirmed", 0) != 0; }
            set { Set("confirmed", value ? 1 : 0); }
        }

        /// <summary>Seconds; 0 means the table's default.</summary>
        public int Timeout
        {
            get { return Number("timeout", 0); }
            set { Set("timeout", value); }
        }

        public int ConnectTimeout
        {
            get { return Number("connecttimeout", 0); }
            set { Set("connecttimeout", value); }
        }

        public void Confirm(string ServerID)
        {
            this.ServerID = ServerID;
            IsConfirmed = true;
        }

        public bool IsCollective
        {
            get { return Entry(KnownServersFile.Load()).Attribute("collective") != null; }
        }

        public SDKCollective GetCollective(ref bool CreateCollective)
        {
            if (IsCollective)
                return new SDKCollectiveObject(_name);
            if (!CreateCollective)
                return null;
            bool deleteOld = false;
            return MakeCollective(ServerID, string.Empty, 0, ref deleteOld);
        }

        public string SrvType
        {
            get { return Text("connectiontype"); }
            set { Set("connectiontype", value); }
        }

        public string DefaultUser
        {
            get { return Text("user"); }
            set { Set("user", value); }
        }

        public void SetMemberData(int NodeType, int Priority, int CommPeriod, int SyncPeriod, string Description, string ExtArg1, ref object ExtArg2)
        {
            XDocument servers = KnownServersFile.Load();
            XElement entry = Entry(servers);
            entry.SetAttributeValue("nodetype", NodeType);
            entry.SetAttributeValue("priority", Priority);
            entry.SetAttributeValue("commperiod", CommPeriod);
            entry.SetAttributeValue("syncperiod", SyncPeriod);
            entry.SetAttributeValue("description", Description ?? "");
            entry.SetAttributeValue("extarg1", ExtArg1 ?? "");
            entry.SetAttributeValue("extarg2", ExtArg2 == null ? null : KnownServers.WriteValue(ExtArg2));
            KnownServersFile.Save(servers);
        }

        public void GetMemberData(ref int NodeType, ref int Priority, ref int CommPeriod, ref int SyncPeriod, ref string Description, ref string ExtArg1, ref object ExtArg2)
        {
            NodeType = Number("nodetype", 0);
            Priority = Number("priority", 0);
            CommPeriod = Number("commperiod", 0);
            SyncPeriod = Number("syncperiod", 0);
            Description = Text("description");
            ExtArg1 = Text("extarg1");
            string extArg2 = (string)Entry(KnownServersFile.Load()).Attribute("extarg2");
            ExtArg2 = extArg2 == null ? null : KnownServers.ReadValue(extArg2);
        }

        public void ReLoad(int depth)
        {
            // Every call reads the entry again.
        }

        /// <summary>One of the entry's values by its registry name (path, port, serverID, NodeType, Priority, ...).</summary>
        public object GetSDKServerKey(string SDKValueName)
        {
            if (string.Equals(SDKValueName, "defaultServer", StringComparison.OrdinalIgnoreCase))
                return IsDefault ? 1 : 0;
            XAttribute value = Entry(KnownServersFile.Load()).Attribute(Attribute(SDKValueName));
            if (value == null)
                throw KnownServers.NotFound("Value " + SDKValueName + " of server " + _name);
            int number;
            return int.TryParse(value.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : value.Value;
        }

        public void SetSDKServerKey(string SDKValueName, ref object SDKKeyValue)
        {
            if (string.Equals(SDKValueName, "defaultServer", StringComparison.OrdinalIgnoreCase))
                IsDefault = Convert.ToInt32(SDKKeyValue, CultureInfo.InvariantCulture) != 0;
            else
                Set(Attribute(SDKValueName), SDKKeyValue);
        }

        public SDKCollective MakeCollective(string CollectiveID, string Description, int LastChangeTime, ref bool DeleteOld)
        {
            XDocument servers = KnownServersFile.Load();
            XElement entry = Entry(servers);
            entry.SetAttributeValue("collective", CollectiveID ?? "");
            entry.SetAttributeValue("collectivedescription", Description ?? "");
            entry.SetAttributeValue("collectivechange", LastChangeTime);
            KnownServersFile.Save(servers);
            return new SDKCollectiveObject(_name);
        }

        public void RemoveCollective()
        {
            XDocument servers = KnownServersFile.Load();
            XElement entry = Entry(servers);
            entry.SetAttributeValue("collective", null);
            entry.SetAttributeValue("collectivedescription", null);
            entry.SetAttributeValue("collectivechange", null);
            KnownServersFile.Save(servers);
        }

        public int Priority
        {
            get { return Number("priority", 0); }
            set { Set("priority", value); }
        }

        public string PathOverride
        {
            get { return Text("pathoverride"); }
            set { Set("pathoverride", value); }
        }

        /// <summary>The attribute that keeps a registry value: the names the COM client stand-in shares, else the name in lower case.</summary>
        private static string Attribute(string valueName)
        {
            switch (valueName.ToLowerInvariant())
            {
                case "serverid": return "id";
                case "defaultuser": return "user";
                case "servertype": return "connectiontype";
                default: return valueName.ToLowerInvariant();
            }
        }

        private XElement Entry(XDocument servers)
        {
            XElement entry = KnownServers.FindServer(servers, _name);
            if (entry == null)
                throw KnownServers.NotFound("Server " + _name);
            return entry;
        }

        private string Text(string attribute)
        {
            return (string)Entry(KnownServersFile.Load()).Attribute(attribute) ?? string.Empty;
        }

        private int Number(string attribute, int unset)
        {
            return (int?)Entry(KnownServersFile.Load()).Attribute(attribute) ?? unset;
        }

        private void Set(string attribute, object value)
        {
            XDocument servers = KnownServersFile.Load();
            Entry(servers).SetAttributeValue(attribute, value is bool ? ((bool)value ? 1 : 0) : value ?? "");
            KnownServersFile.Save(servers);
        }
    }

    /// <summary>The collective a server entry stands for.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class SDKCollectiveObject : SDKCollective
    {
        internal SDKCollectiveObject(string server)
        {
            Server = server;
        }

        internal string Server { get; private set; }
    }

    /// <summary>The server aliases: alias name, then the server it stands for.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class SDKAliasesObject : SDKRegCollection
    {
        public int Count
        {
            get { return KnownServersFile.Load().Root.Elements("alias").Count(); }
        }

        public void Add(string key, ref object value)
        {
            XDocument servers = KnownServersFile.Load();
            if (KnownServers.FindAlias(servers, key) != null)
                throw KnownServers.Invalid("Alias " + key + " already exists");
            servers.Root.Add(new XElement("alias", new XAttribute("name", key), new XAttribute("server", Convert.ToString(value, CultureInfo.InvariantCulture))));
            KnownServersFile.Save(servers);
        }

        public string FindStringItem(string key)
        {
            XElement alias = KnownServers.FindAlias(KnownServersFile.Load(), key);
            if (alias == null)
                throw KnownServers.NotFound("Alias " + key);
            return (string)alias.Attribute("server");
        }

        public void Remove(string key)
        {
            XDocument servers = KnownServersFile.Load();
            XElement alias = KnownServers.FindAlias(servers, key);
            if (alias == null)
                throw new ArgumentException("Alias " + key + " not found", "key");
            alias.Remove();
            KnownServersFile.Save(servers);
        }

        public void GItem(int index, out string key, out object value)
        {
            XElement alias = KnownServersFile.Load().Root.Elements("alias").ElementAtOrDefault(index);
            if (alias == null)
                throw KnownServers.NotFound("Alias " + index);
            key = (string)alias.Attribute("name");
            value = (string)alias.Attribute("server");
        }

        public void EditValue(string key, ref object value, bool create)
        {
            XDocument servers = KnownServersFile.Load();
            XElement alias = KnownServers.FindAlias(servers, key);
            if (alias == null && !create)
                throw KnownServers.NotFound("Alias " + key);
            if (alias == null)
                servers.Root.Add(alias = new XElement("alias", new XAttribute("name", key)));
            alias.SetAttributeValue("server", Convert.ToString(value, CultureInfo.InvariantCulture));
            KnownServersFile.Save(servers);
        }
    }

    /// <summary>The current user's own default server.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class SDKCurrentUserObject : ISDKCurrentUser
    {
        public bool HasDefaultServer
        {
            get { return !string.IsNullOrEmpty(DefaultServerName); }
            set
            {
                if (!value)
                    DefaultServerName = string.Empty;
            }
        }

        public string DefaultServerName
        {
            get { return (string)KnownServersFile.Load().Root.Attribute("userdefault") ?? string.Empty; }
            set
            {
                XDocument servers = KnownServersFile.Load();
                servers.Root.SetAttributeValue("userdefault", string.IsNullOrEmpty(value) ? null : value);
                KnownServersFile.Save(servers);
            }
        }
    }
}
