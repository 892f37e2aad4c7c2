// Stand-in for the COM client library (PISDK): the library object callers create (PISDK.PISDK /
// PISDKClass), the known servers and their aliases, the library's constants, options and log, and
// the restorer of the persistence strings its objects give out. See Archive.cs for what it keeps.
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    public class PISDKClass : IPISDK2, IPIAppIdentity, IPISDKOptions, IPIRestorer
    {
        private readonly ServersObject _servers = new ServersObject();

        public Servers Servers
        {
            get { return _servers; }
        }

        public MessageLog MessageLog
        {
            get { return new MessageLogObject(null); }
        }

        public PIConstants PIConstants
        {
            get { return new PIConstantsObject(); }
        }

        public string SDKVersion
        {
            // Gives the version of this stub assembly, while the library's SDKVersion gives the
            // version of the installed PI SDK.
            get { return typeof(PISDKClass).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>The data access timeout (seconds) servers get unless they set their own.</summary>
        public int Timeout
        {
            get { return (int?)Archive.LoadServers().Root.Attribute("timeout") ?? 60; }
            set { SetSetting("timeout", value); }
        }

        /// <summary>The connection timeout (seconds) servers get unless they set their own.</summary>
        public int ConnectTimeout
        {
            get { return (int?)Archive.LoadServers().Root.Attribute("connecttimeout") ?? 10; }
            set { SetSetting("connecttimeout", value); }
        }

        /// <summary>The point at a path "\\server\tag".</summary>
        public PIPoint GetPoint(string PathName)
        {
            return (PIPoint)RestoreObject("PISDK:Point:" + PathName, null);
        }

        /// <summary>The name the library's log gives this program.</summary>
        public string Identifier { get; set; }

        public object GetMDBObject(string PathName, object QueryDate)
        {
            return RestoreObject("PISDK:Module:" + PathName, null);
        }

        public NamedValues GetAuthenticationOptions()
        {
            return Options("authentication");
        }

        public NamedValues GetDirectoryOptions()
        {
            return Options("directory");
        }

        public NamedValues GetEnvironmentOptions()
        {
            return Options("environment");
        }

        /// <summary>
        /// Persist is ignored in this stub and the options are always saved to the archive, while
        /// the library keeps them for the session only unless Persist is true.
        /// </summary>
        public PIErrors SetEnvironmentOptions(NamedValues Options, bool Persist = false)
        {
            XDocument servers = Archive.LoadServers();
            XElement options = Section(servers, "environment");
            foreach (NamedValue option in Options)
                options.SetAttributeValue(option.Name, Archive.WriteValue(option.Value));
            Archive.SaveServers(servers);
            return new PIErrorsClass();
        }

        /// <summary>
        /// pnvsContext is ignored in this stub. Only "Annotations", "Point" and "Module" strings
        /// are restored, and a path such as "\\srv\tag" is split at its first backslash after the
        /// leading ones, giving server "srv" and name "tag".
        /// </summary>
        public object RestoreObject(string persistenceData, NamedValues pnvsContext)
        {
            string[] parts = persistenceData.Split(new[] { ':' }, 3);
            if (parts.Length < 3 || parts[0] != "PISDK")
                throw Archive.Invalid("Not a persistence string of this library: " + persistenceData);
            switch (parts[1])
            {
                case "Annotations":
                    return PIAnnotationsClass.FromPersisted(parts[2]);
                case "Point":
                case "Module":
                    string path = parts[2].TrimStart('\\');
                    int slash = path.IndexOf('\\');
                    if (slash < 0)
                        throw Archive.Invalid("Not a path: " + parts[2]);
                    ServerObject server = (ServerObject)_servers[path.Substring(0, slash)];
                    if (parts[1] == "Point")
                        return server.PIPoints[path.Substring(slash + 1)];
                    return ((ModuleDBObject)server.PIModuleDB).FindPath(path.Substring(slash + 1));
                default:
                    throw Archive.Invalid("Not a persistence string of this library: " + persistenceData);
            }
        }

        /// <summary>
        /// Only the server named in the path after the last colon is restored, and pErrors and
        /// pnvsContext are ignored in this stub.
        /// </summary>
        public void RestoreServers(string persistenceData, PIErrors pErrors, NamedValues pnvsContext, NamedValues pServers)
        {
            object server = _servers[persistenceData.Split(':').Last().TrimStart('\\').Split('\\')[0]];
            pServers.Add(((Server)server).Name, ref server);
        }

        private static void SetSetting(string name, int value)
        {
            XDocument servers = Archive.LoadServers();
            servers.Root.SetAttributeValue(name, value);
            Archive.SaveServers(servers);
        }

        private static NamedValues Options(string section)
        {
            NamedValues values = new NamedValuesClass();
            foreach (XAttribute option in Section(Archive.LoadServers(), section).Attributes())
            {
                object value = Archive.ReadValue(option.Value);
                values.Add(option.Name.LocalName, ref value);
            }
            return values;
        }

        private static XElement Section(XDocument servers, string name)
        {
            XElement section = servers.Root.Element(name);
            if (section == null)
                servers.Root.Add(section = new XElement(name));
            return section;
        }
    }

    /// <summary>
    /// The known servers, kept in the archive's servers.xml. It raises the servers' events (added,
    /// removed, new default, opened, closed) to the handlers of this library object, and needs no
    /// refresh, as it reads the table on every call.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ServersObject : Servers, _DServersEvents_Event, IRefresh2
    {
        private _DServersEvents_OnAddEventHandler _onAdd;
        private _DServersEvents_OnRemoveEventHandler _onRemove;
        private _DServersEvents_OnNewDefaultEventHandler _onNewDefault;
        private _DServersEvents_OnOpenEventHandler _onOpen;
        private _DServersEvents_OnCloseEventHandler _onClose;
        private _DServersEvents_OnEditEventHandler _onEdit;

        public void add_OnAdd(_DServersEvents_OnAddEventHandler h) { _onAdd += h; }
        public void remove_OnAdd(_DServersEvents_OnAddEventHandler h) { _onAdd -= h; }
        public void add_OnRemove(_DServersEvents_OnRemoveEventHandler h) { _onRemove += h; }
        public void remove_OnRemove(_DServersEvents_OnRemoveEventHandler h) { _onRemove -= h; }
        public void add_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h) { _onNewDefault += h; }
        public void remove_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h) { _onNewDefault -= h; }
        public void add_OnOpen(_DServersEvents_OnOpenEventHandler h) { _onOpen += h; }
        public void remove_OnOpen(_DServersEvents_OnOpenEventHandler h) { _onOpen -= h; }
        public void add_OnClose(_DServersEvents_OnCloseEventHandler h) { _onClose += h; }
        public void remove_OnClose(_DServersEvents_OnCloseEventHandler h) { _onClose -= h; }
        public void add_OnEdit(_DServersEvents_OnEditEventHandler h) { _onEdit += h; }
        public void remove_OnEdit(_DServersEvents_OnEditEventHandler h) { _onEdit -= h; }

        internal void RaiseOpen(Server server, string user)
        {
            if (_onOpen != null)
                _onOpen(server, user);
        }

        internal void RaiseClose(Server server, string user)
        {
            if (_onClose != null)
                _onClose(server, user);
        }

        /// <summary>
        /// Does nothing in this stub, because every member reads the servers table afresh, while
        /// the library's Refresh reloads the known servers table.
        /// </summary>
        public void Refresh()
        {
        }

        public void RefreshToDepth(int depth)
        {
        }

        /// <summary>One object per server for the life of the library object, as open connections belong to it.</summary>
        private readonly Dictionary<string, ServerObject> _open = new Dictionary<string, ServerObject>(StringComparer.OrdinalIgnoreCase);

        public Server DefaultServer
        {
            get { return this[(string)Archive.LoadServers().Root.Attribute("default")]; }
            set
            {
                XDocument servers = Archive.LoadServers();
                Server old = this[(string)servers.Root.Attribute("default")];
                servers.Root.SetAttributeValue("default", Find(servers, value.Name).Attribute("name").Value);
                Archive.SaveServers(servers);
                if (_onNewDefault != null)
                    _onNewDefault(old);
            }
        }

        public Server this[object Index]
        {
            get
            {
                XDocument servers = Archive.LoadServers();
                XElement entry = Index is string ? Find(servers, (string)Index) : servers.Root.Elements("server").ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (entry == null)
                    throw Archive.NotFound("Server " + Index + " in the known servers table");
                string name = entry.Attribute("name").Value;
                ServerObject server;
                if (!_open.TryGetValue(name, out server))
                    _open[name] = server = new ServerObject(this, name);
                return server;
            }
        }

        public int Count
        {
            get { return Archive.LoadServers().Root.Elements("server").Count(); }
        }

        public IEnumerator GetEnumerator()
        {
            return Archive.LoadServers().Root.Elements("server").Select(s => this[s.Attribute("name").Value]).ToList().GetEnumerator();
        }

        /// <summary>Adds a known server; the connection string may give its default user ("UID=") and port ("port=").</summary>
        public Server Add(string Name, string ConnectionString, string ConnectionType, bool Confirmed)
        {
            XDocument servers = Archive.LoadServers();
            if (Find(servers, Name) != null)
                throw Archive.Invalid("Server " + Name + " is already in the known servers table");
            XElement entry = new XElement("server", new XAttribute("name", Name), new XAttribute("path", Name), new XAttribute("id", Guid.NewGuid().ToString()),
                new XAttribute("connectiontype", ConnectionType ?? ""));
            foreach (string part in (ConnectionString ?? "").Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("UID", StringComparison.OrdinalIgnoreCase))
                    entry.SetAttributeValue("user", pair[1].Trim());
                else if (pair.Length == 2 && pair[0].Trim().Equals("port", StringComparison.OrdinalIgnoreCase))
                    entry.SetAttributeValue("port", int.Parse(pair[1].Trim(), System.Globalization.CultureInfo.InvariantCulture));
            }
            servers.Root.Add(entry);
            Archive.SaveServers(servers);
            Server added = this[Name];
            if (_onAdd != null)
                _onAdd(added);
            return added;
        }

        public void Remove(string Name)
        {
            XDocument servers = Archive.LoadServers();
            XElement entry = Find(servers, Name);
            if (entry == null)
                throw Archive.NotFound("Server " + Name + " in the known servers table");
            Server removed = this[Name];
            entry.Remove();
            Archive.SaveServers(servers);
            _open.Remove(Name);
            if (_onRemove != null)
                _onRemove(removed);
        }

        public Aliases Aliases
        {
            get { return new AliasesObject("alias"); }
        }

        public Aliases PathAliases
        {
            get { return new AliasesObject("pathalias"); }
        }

        /// <summary>The entry of a server, by its name or one of its aliases.</summary>
        internal static XElement Find(XDocument servers, string name)
        {
            XElement alias = servers.Root.Elements("alias").Concat(servers.Root.Elements("pathalias"))
                .FirstOrDefault(a => string.Equals((string)a.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
            if (alias != null)
                name = (string)alias.Attribute("server");
            return servers.Root.Elements("server").FirstOrDefault(s => string.Equals((string)s.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>Other names of known servers (server aliases, or path aliases).</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class AliasesObject : Aliases
    {
        private readonly string _kind;

        internal AliasesObject(string kind)
        {
            _kind = kind;
        }

        /// <summary>The server (or path) an alias stands for.</summary>
        public string this[string Alias]
        {
            get
            {
                XElement alias = Archive.LoadServers().Root.Elements(_kind).FirstOrDefault(a => string.Equals((string)a.Attribute("name"), Alias, StringComparison.OrdinalIgnoreCase));
                if (alias == null)
                    throw Archive.NotFound("Alias " + Alias);
                return (string)alias.Attribute("server");
            }
        }

        public void Add(string Alias, string ServerName)
        {
            XDocument servers = Archive.LoadServers();
            if (ServersObject.Find(servers, ServerName) == null)
                throw Archive.NotFound("Server " + ServerName + " in the known servers table");
            servers.Root.Add(new XElement(_kind, new XAttribute("name", Alias), new XAttribute("server", ServerName)));
            Archive.SaveServers(servers);
        }

        public void Remove(string Name)
        {
            XDocument servers = Archive.LoadServers();
            servers.Root.Elements(_kind).Where(a => (string)a.Attribute("name") == Name).Remove();
            Archive.SaveServers(servers);
        }

        public IEnumerator GetEnumerator()
        {
            return Archive.LoadServers().Root.Elements(_kind).Select(a => (string)a.Attribute("name")).ToList().GetEnumerator();
        }
    }

    /// <summary>The enums of this library by name, each as its names in the order of their values.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PIConstantsObject : PIConstants
    {
        public PIConstant this[object Index]
        {
            get
            {
                Type type = typeof(PISDKClass).Assembly.GetType("PISDK." + Index);
                if (type == null || !type.IsEnum)
                    throw Archive.NotFound("Constant " + Index);
                return new PIConstantObject(type);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return typeof(PISDKClass).Assembly.GetExportedTypes().Where(t => t.IsEnum).Select(t => (PIConstant)new PIConstantObject(t)).ToList().GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PIConstantObject : PIConstant
    {
        private readonly Type _type;

        internal PIConstantObject(Type type)
        {
            _type = type;
        }

        public string Name
        {
            get { return _type.Name; }
        }

        public IEnumerator GetEnumerator()
        {
            NamedValues values = new NamedValuesClass();
            foreach (object value in Enum.GetValues(_type).Cast<object>().Distinct().OrderBy(v => Convert.ToInt64(v)))
            {
                object number = Convert.ToInt32(value);
                values.Add(Enum.GetName(_type, value), ref number);
            }
            return values.GetEnumerator();
        }
    }
}
