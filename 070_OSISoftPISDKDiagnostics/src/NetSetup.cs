using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Net.NetworkInformation;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c>Capture information about the network interface setup.</para>     
    /// </summary>
    [Serializable]
    public class NetSetup
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The name of the computer domain</para>
        /// </summary>
        [XmlAttribute]
        public String DomainName;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The version of the Windows Operating System</para>
        /// </summary>
        [XmlAttribute]
        public String WinVersion;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The Dynamic DNS hostname or fqdn for this computer</para>
        /// </summary>
        [XmlAttribute]
        public String DNS_Name;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The type of node the system is such as (Mixed, p2p, hybrid)</para>
        /// </summary>
        [XmlAttribute]
        public String NodeType;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The DHCP scope name assigned to this computer</para>
        /// </summary>
        [XmlAttribute]
        public String DHCP_Scope;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Whether the domain is a wins proxy or not.</para>
        /// </summary>
        [XmlAttribute]
        public Boolean WinsProxy;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Contains information about the local computer's Domain Controller</para>
        /// </summary>
        [XmlElement]
        public DomainCtrl DomainController;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Contains info about the network interfaces on this computer</para>
        /// </summary>
        [XmlElement]
        public NetWorks Interfaces;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public NetSetup()
        {

            // One snapshot of host-wide IP settings feeds all the fields below.
            IPGlobalProperties ipGlobal = IPGlobalProperties.GetIPGlobalProperties();

            DomainName = ipGlobal.DomainName;
            WinVersion = Environment.OSVersion.VersionString;
            // Resolves the host name through DNS to get the fully qualified name. Nothing here
            // catches a resolution failure, so it leaves the constructor.
            DNS_Name = System.Net.Dns.GetHostEntry(ipGlobal.HostName).HostName;
            NodeType = ipGlobal.NodeType.ToString();
            DHCP_Scope = ipGlobal.DhcpScopeName;
            WinsProxy = ipGlobal.IsWinsProxy;

            // Both child constructors gather their data, pings included, while they are being
            // built. Constructing a NetSetup therefore runs external commands and can take a
            // while.
            DomainController = new DomainCtrl();
            Interfaces = new NetWorks();
        }

    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Container class of network interface data.</para>     
    /// </summary>
    public class NetWorks
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The number of network interface cards.</para>     
        /// </summary>
        [XmlAttribute]
        public int NumInterfaces;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of network interface cards.</para>     
        /// </summary>
        [XmlElement]
        public List<Interface> Interface = new List<Interface>();


        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public NetWorks()
        {
            NetworkInterface[] netInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            // This count includes loopback adapters, which carry only name, description and type.
            NumInterfaces = netInterfaces.Length;
            // Replaces the list created by the field initializer.
            Interface = new List<Interface>();
            foreach (NetworkInterface adapter in netInterfaces)
            {
                Interface.Add(new Interface(adapter));
            }
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Information about the root domain.</para>     
    /// </summary>
    [Serializable]
    public class DomainCtrl
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The domain root name.</para>     
        /// </summary>
        [XmlAttribute]
        public String Name;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The domain root IP address.</para>     
        /// </summary>
        [XmlAttribute]
        public String IPAddress;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of ping results from pinging the domain.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Ping;


        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public DomainCtrl()
        {
            DomainController _Domain = null;
            try
            {
                // Only the first domain controller is recorded. On a machine outside a domain this
                // throws, and the catch below keeps the report serializable.
                _Domain = Domain.GetCurrentDomain().DomainControllers[0];
                Name = _Domain.Name;
                IPAddress = _Domain.IPAddress;
                // runCMDProc fills Ping through the ref argument. Ping stays null if this line is
                // not reached.
                PISDKDiagnostics.runCMDProc("ping.exe", Name, ref Ping);
            }
            catch (Exception e)
            {
                // On failure Name holds error text rather than a host name. The "Domain access
                // failed:" prefix is the only way to tell the two apart.
                Name = "Domain access failed: " + e.Message;
                IPAddress = "not available";
            }

        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Information about network interface.</para>     
    /// </summary>
    [Serializable]
    public class Interface
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Name of the network interface.</para>     
        /// </summary>
        [XmlAttribute]
        public String Name;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Description of the network interface.</para>     
        /// </summary>
        [XmlAttribute]
        public String Description;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Type of the network interface. </para>     
        /// </summary>
        [XmlAttribute]
        public string Type;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The physical address of the network interface.</para>     
        /// </summary>
        [XmlAttribute]
        public String PhysicalAddress;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The status of the network interface.</para>     
        /// </summary>
        [XmlAttribute]
        public String OperationalStatus;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The version of IP being used.</para>     
        /// </summary>
        [XmlAttribute]
        public String IP_Version;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of IP addresses in use.</para>     
        /// </summary>
        [XmlAttribute]
        public string IP_Addresses;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> A list of DNS servers.</para>     
        /// </summary>
        [XmlElement]
        public List<DNSServer> DNS_Servers;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of DHCP Servers.</para>     
        /// </summary>
        [XmlAttribute]
        public string DHCP_Servers;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The DNS suffix.</para>     
        /// </summary>
        [XmlAttribute]
        public String DNS_Suffix;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The MTU.</para>     
        /// </summary>
        [XmlAttribute]
        public int MTU;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of Wins ervers.</para>     
        /// </summary>
        [XmlAttribute]
        public string WINS_Servers;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> If DNS servers are used.  Either through DHCP or statically set.</para>     
        /// </summary>
        [XmlAttribute]
        public Boolean DNS_Enabled;


        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public Interface()
        {
        }
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="adapter">An interface to a network adapter.</param>
        public Interface(NetworkInterface adapter)
        {
            IPInterfaceProperties properties = adapter.GetIPProperties();
            Name = adapter.Name;
            Description = adapter.Description;
            Type = adapter.NetworkInterfaceType.ToString();
            // Loopback adapters stop here, so their remaining strings stay null and MTU stays 0.
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                return;

            PhysicalAddress = adapter.GetPhysicalAddress().ToString();
            OperationalStatus = adapter.OperationalStatus.ToString();


            String tmpIP_Version = "";
            if (adapter.Supports(NetworkInterfaceComponent.IPv4))
            {
                tmpIP_Version = "IPv4";
                // These static flags are set only to true, never reset here. They later decide
                // which IP statistics are collected, so adapters must be enumerated before the
                // statistics are built.
                PISDKDiagnostics.hasIPV4 = true;
            }
            if (adapter.Supports(NetworkInterfaceComponent.IPv6))
            {
                // Joins the supported versions into "IPv4", "IPv6", "IPv4, IPv6", or an empty
                // string when neither is supported.
                if (tmpIP_Version.Length > 0)
                {
                    tmpIP_Version += ", ";
                }
                tmpIP_Version += "IPv6";
                PISDKDiagnostics.hasIPV6 = true;
            }
            IP_Version = tmpIP_Version;

            // Builds a comma-separated list. The same variable is reset and reused for the DHCP
            // servers below.
            string tmp_NetIPAddressList = "";
            foreach (var ipAddress in properties.UnicastAddresses)
            {
                if (tmp_NetIPAddressList.Length > 0)
                    tmp_NetIPAddressList += ", ";

                tmp_NetIPAddressList += ipAddress.Address.ToString();
            }
            IP_Addresses = tmp_NetIPAddressList;

            DNS_Servers = new List<DNSServer>();
            foreach (var dnsAddress in properties.DnsAddresses)
            {
                // Each DNS server is pinged as it is added, so a server listed on several adapters
                // is pinged once per adapter.
                DNS_Servers.Add(new DNSServer(dnsAddress));
            }

            tmp_NetIPAddressList = "";
            foreach (var dhcpServer in properties.DhcpServerAddresses)
            {
                if (tmp_NetIPAddressList.Length > 0)
                    tmp_NetIPAddressList += ", ";

                tmp_NetIPAddressList += dhcpServer.ToString();
            }
            DHCP_Servers = tmp_NetIPAddressList;

            DNS_Suffix = properties.DnsSuffix;
            System.Net.NetworkInformation.IPv4InterfaceProperties ipv4 = null;

            string winsServersList = "";
            // MTU and WINS come only from IPv4 properties, so MTU stays 0 on IPv6-only adapters.
            // WINS_Servers stays null unless WINS is in use and at least one address exists.
            if (adapter.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4))
            {
                ipv4 = properties.GetIPv4Properties();
                if (ipv4 != null)
                {
                    MTU = ipv4.Mtu;

                    if (ipv4.UsesWins)
                    {
                        System.Net.NetworkInformation.IPAddressCollection winsServers = properties.WinsServersAddresses;
                        if (winsServers.Count > 0)
                        {
                            foreach (var winServer in winsServers)
                            {
                                if (winsServersList.Length > 0)
                                    winsServersList += ", ";
                                winsServersList += winServer.ToString();
                            }

                            WINS_Servers = winsServersList;
                        }
                    }
                }
            }

            DNS_Enabled = properties.IsDnsEnabled;
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Hold information about a DNS server.</para>     
    /// </summary>
    [Serializable]
    public class DNSServer
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The DNS servers IP address.</para>     
        /// </summary>
        [XmlAttribute]
        public String IPAddress;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The ping results from a ping to the DNS server.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Ping;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public DNSServer()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="ipAddress">The IP address of the DNS server.</param>
        public DNSServer(System.Net.IPAddress ipAddress)
        {
            // Failures are swallowed. IPAddress can end up set while Ping stays null.
            try
            {
                IPAddress = ipAddress.ToString();
                PISDKDiagnostics.runCMDProc("ping.exe", IPAddress, ref Ping);
            }
            catch (Exception)
            {
            }
        }
    }
}
