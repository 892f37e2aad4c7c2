// Stand-in for the COM client library (PISDK): a data archive server as the library shows it, its
// points and their attributes, kept in the stand-in's archive on this machine (Archive.cs). A
// server here is a single server, never a collective.
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ServerObject : Server, IPICollective, IServerConnect, IServerID, IPIDispatch, PITimeServer.IClockSource, IPIPersist
    {
        private readonly ServersObject _parent;

        internal ServerObject(ServersObject parent, string name)
        {
            _parent = parent;
            Name = name;
        }

        public string Name { get; private set; }

        public Servers Parent
        {
            get { return _parent; }
        }

        public void Open(string ConnectionString = "")
        {
            string user = null;
            // Only UID is read from the connection string, so a password or any other key is
            // ignored and no login is checked, unlike the library, which authenticates the user
            // with the server and fails a bad login.
            foreach (string part in (ConnectionString ?? "").Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("UID", StringComparison.OrdinalIgnoreCase))
                    user = pair[1].Trim();
            }
            CurrentUser = string.IsNullOrEmpty(user) ? (string.IsNullOrEmpty(DefaultUser) ? "piadmin" : DefaultUser) : user;
            Connected = true;
            LastConnectedTime = DateTime.Now;
            _parent.RaiseOpen(this, CurrentUser);
        }

        public void Close()
        {
            string user = CurrentUser;
            Connected = false;
            CurrentUser = "";
            _parent.RaiseClose(this, user);
        }

        public bool Connected { get; private set; }

        public string ConnectionType
        {
            get { return (string)Entry.Attribute("connectiontype") ?? ""; }
        }

        public string CurrentUser { get; private set; }

        public string DefaultUser
        {
            get { return (string)Entry.Attribute("user") ?? ""; }
            set { SetEntry("user", value); }
        }

        public DateTime LastConnectedTime { get; private set; }

        public MessageLog MessageLog
        {
            get { return new MessageLogObject(Name); }
        }

        public PIModuleDB PIModuleDB
        {
            get { return new ModuleDBObject(this); }
        }

        public PIPoints PIPoints
        {
            get { return new PointsObject(this); }
        }

        public PITimeServer.PITimeZoneInfo PITimeZoneInfo
        {
            get { return new PITimeServer.PITimeZoneInfoClass(); }
        }

        public PIUsers PIUsers
        {
            // Lists only piadmin and the current user, unlike the library, which lists every user
            // defined on the server.
            get { return new UsersObject(CurrentUser); }
        }

        public string Path
        {
            get { return (string)Entry.Attribute("path") ?? Name; }
            set { SetEntry("path", value); }
        }

        public PointClasses PointClasses
        {
            get { return new PointClassesObject(); }
        }

        public int Port
        {
            get { return (int?)Entry.Attribute("port") ?? 5450; }
            set { SetEntry("port", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public string ServerID
        {
            get { return (string)Entry.Attribute("id") ?? ""; }
        }

        public PITimeServer.PITime ServerTime()
        {
            return Times.Time(Times.Now);
        }

        public ServerVersion ServerVersion
        {
            get { return new ServerVersionObject(); }
        }

        public int Timeout
        {
            get { return (int?)Entry.Attribute("timeout") ?? new PISDKClass().Timeout; }
            set { SetEntry("timeout", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int ConnectTimeout
        {
            get { return (int?)Entry.Attribute("connecttimeout") ?? new PISDKClass().ConnectTimeout; }
            set { SetEntry("connecttimeout", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public Collectives Collectives
        {
            get { throw new NotSupportedException(Name + " is not a collective"); }
        }

        public StateSets StateSets
        {
            // Throws in this stub, unlike the library, which gives the server's digital state
            // sets.
            get { throw new NotSupportedException("The PISDK stand-in keeps no digital state sets"); }
        }

        // IPICollective: a single server, never a collective or one of its members.
        public bool IsCollectiveMember
        {
            get { return false; }
        }

        public string CollectiveName
        {
            get { return ""; }
        }

        public string CollectiveDescription
        {
            get { return ""; }
        }

        public pisdkCollectiveConnectionType CollectiveConnectionType
        {
            get { return pisdkCollectiveConnectionType.cctCollective; }
        }

        public pisdkCollectiveNodeType ConnectedMemberType
        {
            get { return pisdkCollectiveNodeType.cntPrimary; }
        }

        public CollectiveMemberList ListMembers()
        {
            return new CollectiveMembersObject();
        }

        public CollectiveList OpenServers
        {
            get { return new CollectiveMembersObject(); }
        }

        public Server MemberOpen(object Member, string ConnectionString = "")
        {
            throw new NotSupportedException(Name + " is not a collective");
        }

        // IServerConnect
        /// <summary>Opens with a connection string given as its UTF-16 bytes.</summary>
        public void Open_s(ref Array ConnectionBytes)
        {
            Open(System.Text.Encoding.Unicode.GetString((byte[])ConnectionBytes));
        }

        public string DisplayUser
        {
            get { return CurrentUser ?? ""; }
        }

        public string CurrentAuthenticationProtocol
        {
            get { return "Explicit"; }
        }

        /// <summary>
        /// The security behavior bits of the server: SDK value writes (1), identities (2),
        /// configuration writes (4), batch writes (8) and reads (16); all unless the known servers
        /// entry says otherwise ("securitybehavior").
        /// </summary>
        public int SecurityBehavior
        {
            get { return (int?)Entry.Attribute("securitybehavior") ?? 0x1F; }
        }

        // IServerID: the ID the known servers table keeps is the server's own.
        public string IDFromServer
        {
            get { return ServerID; }
        }

        public void ResetKSTServerID()
        {
        }

        /// <summary>The server's remote calls of the security tools (Dispatch.cs).</summary>
        public void RPCInvoke(string DispatchKey, int ioCount, int Reserved, string Command, ref Array ioArray, out Array ResultErrors, PIAsynchStatus asynchStatus = null)
        {
            // ioCount, Reserved and asynchStatus are ignored, so the call runs to its end before
            // returning and the status is not passed on.
            Dispatch.Invoke(this, DispatchKey, Command, ref ioArray, out ResultErrors);
        }

        public double CurrentUTCSeconds
        {
            get { return Times.Now; }
        }

        public string Persist()
        {
            return "PISDK:Server:\\\\" + Name;
        }

        private XElement Entry
        {
            get { return ServersObject.Find(Archive.LoadServers(), Name); }
        }

        private void SetEntry(string attribute, string value)
        {
            XDocument servers = Archive.LoadServers();
            ServersObject.Find(servers, Name).SetAttributeValue(attribute, value);
            Archive.SaveServers(servers);
        }

        /// <summary>Reads the server's archive, lets <paramref name="change"/> work on it, and keeps what it changed.</summary>
        internal T Update<T>(Func<XElement, T> change)
        {
            XDocument archive = Archive.LoadServer(Name);
            T result = change(archive.Root);
            Archive.SaveServer(Name, archive);
            return result;
        }

        internal XElement Read()
        {
            return Archive.LoadServer(Name).Root;
        }

        internal void CheckConnected()
        {
            if (!Connected)
                Open();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ServerVersionObject : ServerVersion
    {
        public string Version
        {
            // A fixed version string, and the OS properties below describe this machine, unlike
            // the library, which reports those of the connected server.
            get { return "PI 3.4.0.0"; }
        }

        public string FileLocation
        {
            get { return Archive.Root; }
        }

        public string OSName
        {
            get { return Environment.OSVersion.Platform.ToString(); }
        }

        public string OSVersion
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }

        public string Protocol
        {
            get { return "PISDK stand-in"; }
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class CollectiveMembersObject : CollectiveMemberList
    {
        public int Count
        {
            get { return 0; }
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class UsersObject : PIUsers
    {
        private readonly List<PIUser> _users = new List<PIUser>();

        internal UsersObject(string user)
        {
            foreach (string name in new[] { "piadmin", user }.Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.OrdinalIgnoreCase))
                _users.Add(new UserItem(name));
        }

        public int Count
        {
            get { return _users.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _users.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class UserItem : PIUser
    {
        internal UserItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>The one point class of the stand-in's points, "classic", with the attributes they keep.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointClassesObject : PointClasses
    {
        public PointClass this[object Index]
        {
            get
            {
                if (!"classic".Equals(Index as string, StringComparison.OrdinalIgnoreCase) && !(Index is int && (int)Index == 1))
                    throw Archive.NotFound("Point class " + Index);
                return new PointClassObject();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new[] { new PointClassObject() }.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointClassObject : PointClass
    {
        public string Name
        {
            get { return "classic"; }
        }

        public PointAttributes PointAttributes
        {
            get
            {
                var attributes = new XElement("point");
                foreach (string name in PointsObject.AttributeNames)
                    attributes.Add(new XElement("attr", new XAttribute("name", name), new XAttribute("value", "n:")));
                return new PointAttributesObject(attributes);
            }
        }
    }
}
