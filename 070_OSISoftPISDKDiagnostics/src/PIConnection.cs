using System;
using System.IO;
using System.Xml.Serialization;
using PISDK;
using PISDKCommon;
using System.Collections.Generic;
using System.Threading;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about any known servers.</para>
    /// </summary>
    [Serializable]
    public class KnowServersTab
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>This is the number of known servers.</para>
        /// </summary>
        [XmlAttribute]
        public int NumServers;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>This is a list of know servers.</para>
        /// </summary>
        [XmlElement]
        public List<PIServer> PIServer = new List<PIServer>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public KnowServersTab()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Function to create an instance of the KnownServersTab class.</para>
        /// </summary>
        /// <param name="piSDK">Entry point to the PI SDK.</param>
        public KnowServersTab(PISDK.PISDK piSDK)
        {

            // Every server yields an entry, because the PIServer constructor catches its own
            // failures. The list length therefore always equals NumServers.
            NumServers = piSDK.Servers.Count;
            Boolean isDef;
            foreach (PISDK.Server srv in piSDK.Servers)
            {
                // The default server is marked by a "*" prefix on its Name.
                isDef = srv.Equals(piSDK.Servers.DefaultServer);
                this.PIServer.Add(new PIServer(srv, isDef));
            }
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about a PI server.</para>
    /// </summary>
    [Serializable]
    public class PIServer
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI server name.</para>
        /// </summary>
        [XmlAttribute]
        public String Name;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI server ID.</para>
        /// </summary>
        [XmlAttribute]
        public String ID;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI server port number.</para>
        /// </summary>
        [XmlAttribute]
        public int Port;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The default user account.</para>
        /// </summary>
        [XmlAttribute]
        public String DefaultUser;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The connection timeout.</para>
        /// </summary>
        [XmlAttribute]
        public int ConnectTimeout;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The server connection timeout.</para>
        /// </summary>
        [XmlAttribute]
        public int Timeout;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Collective member data</para>
        /// </summary>
        [XmlElement]
        public PICollective Collective;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PIServer()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Create an instance of the PIServer class.</para>
        /// </summary>
        /// <param name="srv">The PI server</param>
        /// <param name="isDefSrv">Whether it is the root(default) server or not.</param>
        public PIServer(PISDK.Server srv, Boolean isDefSrv)
        {
            // Any failure leaves the remaining fields at their defaults. The entry is still added
            // by the caller.
            try
            {
                String pre = (isDefSrv)?"*":"";
                IPICollective info = (IPICollective)srv;
                Name = pre + srv.Name;
                ID = srv.ServerID;
                Port = srv.Port;
                DefaultUser = srv.DefaultUser;
                ConnectTimeout = srv.ConnectTimeout;
                Timeout = srv.Timeout;

                // Collective stays null for standalone servers, so the element is omitted from the
                // XML.
                if (info.IsCollectiveMember)
                {
                    this.Collective = new PICollective(srv);                                
                }
            }
            catch (Exception) { }

        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about a Collective.</para>
    /// </summary>
    [Serializable]
    public class PICollective
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Collective members.</para>
        /// </summary>
        [XmlElement]
        public List<Member> Member;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The number of collective members.</para>
        /// </summary>
        [XmlAttribute]
        public int NumMembers = 0;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PICollective()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Create an instance of the PICollective class.</para>
        /// </summary>
        /// <param name="piServ">The PI server.</param>
        public PICollective(PISDK.Server piServ)
        {
            IPICollective info = (IPICollective)piServ;
            Member = new List<Member>();
            // NumMembers is counted alongside the list, so it equals Member.Count. An exception
            // from any member ends the whole constructor, and PIServer's catch then leaves
            // Collective unset.
            foreach (CollectiveMember LI_member in info.ListMembers())
            {
                Member.Add(new Member(LI_member));
                NumMembers++;
            }
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Information about each collective member.</para>
    /// </summary>
    [Serializable]
    public class Member
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The name of the member.</para>
        /// </summary>
        [XmlAttribute]
        public string Name;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The path to the member.</para>
        /// </summary>
        [XmlAttribute]
        public String Path;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The ID of the member.</para>
        /// </summary>
        [XmlAttribute]
        public String ID;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The type of node the collective member is.</para>
        /// </summary>
        [XmlAttribute]
        public string NodeType;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The priority of the collective member.</para>
        /// </summary>
        [XmlAttribute]
        public int Priority;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public Member()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Function to create an instance of the Member class.</para>
        /// </summary>
        /// <param name="cMemb">The colective member.</param>
        public Member(CollectiveMember cMemb)
        {
            Name = cMemb.Name;
            Path = cMemb.Path;
            ID = cMemb.ServerID;
            NodeType = cMemb.NodeType.ToString();
            Priority = cMemb.Priority;
        }

    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about environment variables.</para>
    /// </summary>
    [Serializable]
    public class PIEnvironmentVariables
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI Home directory.</para>
        /// </summary>
        [XmlAttribute]
        public String PIHOME;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI Home64 directory.</para>
        /// </summary>
        [XmlAttribute]
        public String PIHOME64;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The PI Server environment variable.</para>
        /// </summary>
        [XmlAttribute]
        public String PISERVER;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PIEnvironmentVariables()
        {
            // Get Env Variables
            PIHOME = Environment.GetEnvironmentVariable("PIHOME");
            // A variable that is not set returns null, and the XML serializer omits the attribute.
            PIHOME64 = Environment.GetEnvironmentVariable("PIHOME64");
            PISERVER = Environment.GetEnvironmentVariable("PISERVER");
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>A class container for diferrent types of PISDK Options.</para>
    /// </summary>
    [Serializable]
    public class PISDKOptions
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The list of known options.</para>
        /// </summary>
        [XmlArrayItem("Option")]
        public List<PISDKOption> AuthenticationOptions = new List<PISDKOption>();
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The list of known options.</para>
        /// </summary>
        [XmlArrayItem("Option")]
        public List<PISDKOption> EnvironmentOptions = new List<PISDKOption>();
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The list of known options.</para>
        /// </summary>
        [XmlArrayItem("Option")]
        public List<PISDKOption> DirectoryOptions = new List<PISDKOption>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PISDKOptions()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Create an instance of the PISDKOption class.</para>
        /// </summary>
        /// <param name="rootPISDK">The root PI SDK object.</param>
        public PISDKOptions(PISDK.PISDK rootPISDK)
        {
            // The three option groups are read in order through the options interface. Each result
            // is cast to _NamedValues so it can be enumerated.
            PISDK.IPISDKOptions sdkOpts = (PISDK.IPISDKOptions)rootPISDK;
            foreach (NamedValue opt in (_NamedValues)sdkOpts.GetAuthenticationOptions())
            {
                AuthenticationOptions.Add(new PISDKOption(opt));
            }

            foreach (NamedValue opt in (_NamedValues)sdkOpts.GetEnvironmentOptions())
            {
                EnvironmentOptions.Add(new PISDKOption(opt));
            }

            foreach (NamedValue opt in (_NamedValues)sdkOpts.GetDirectoryOptions())
            {
                DirectoryOptions.Add(new PISDKOption(opt));
            }
        }

    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about the PISDK authentication and environment options.</para>
    /// </summary>
    [Serializable]
    public class PISDKOption
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The name of the option.</para>
        /// </summary>
        [XmlAttribute]
        public String Name;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The current value of the option.</para>
        /// </summary>
        [XmlAttribute]
        public String Value;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PISDKOption()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Create an instance of the PISDKOption class.</para>
        /// </summary>
        /// <param name="namedValue">The name and value of the option.</param>
        public PISDKOption(NamedValue namedValue)
        {
            // A null entry gives an option with no name. A null value leaves Value null instead of
            // an empty string.
            if (namedValue != null)
            {
                this.Name = namedValue.Name;
                if (namedValue.Value != null)
                {
                    this.Value = namedValue.Value.ToString();
                }
            }
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Create an instance of the PISDKOption class.</para>
        /// </summary>
        /// <param name="name">The name of the option.</param>
        /// <param name="value">The current value for the option.</param>
        public PISDKOption(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Gather information about the PINS settings.</para>
    /// </summary>
    [Serializable]
    public class PINSSetup
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>A query for the users registered pi net manager such as 32bit or 64bit.</para>
        /// </summary>
        [XmlArrayItem("Parameter")]
        public List<PISDKOption> RegisteredPINetMgr;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>A query of the 32bit settings.</para>
        /// </summary>
        [XmlArrayItem("Parameter")]
        public List<PISDKOption> Setup32;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>A query of the 64bit settings.</para>
        /// </summary>
        [XmlArrayItem("Parameter")]
        public List<PISDKOption> Setup64;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PINSSetup()
        {
            // The Wow6432Node key exists only for the 32-bit registry view on 64-bit Windows. When
            // it is found, the native key is stored as Setup64. Otherwise the native key is
            // treated as the 32-bit settings.
            String KeyNameX32 = "Software\\Wow6432Node\\PISystem\\PINS";
            String KeyNameX64 = "Software\\PISystem\\PINS";
            Microsoft.Win32.RegistryKey key;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyNameX32);
            if (key != null)
            {
                Setup32 = GetKeyValues(key);
            }
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyNameX64);
            if (Setup32 == null)
            {
                // If the native key is also missing, Setup32 becomes an empty list rather than
                // null.
                Setup32 = GetKeyValues(key);
            }
            else
            {
                Setup64 = GetKeyValues(key);
            }

            String KeyNamePINet = "SYSTEM\\CurrentControlSet\\Services\\pinetmgr";
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyNamePINet);
            // Records the registry values of the pinetmgr service. The list is empty when that
            // service key does not exist.
            RegisteredPINetMgr = GetKeyValues(key);
        }

        private List<PISDKOption> GetKeyValues(Microsoft.Win32.RegistryKey key)
        {
            // Never returns null. A missing key gives an empty list, and values keep the order the
            // registry returns them in.
            List<PISDKOption> values = new List<PISDKOption>();
            if (key != null)
            {
                foreach (string name in key.GetValueNames())
                {
                    values.Add(new PISDKOption { Name = name, Value = key.GetValue(name).ToString() });
                }

            }
            return values;

        }
    }


}
