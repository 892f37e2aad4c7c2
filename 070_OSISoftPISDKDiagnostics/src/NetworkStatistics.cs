using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather Network traffic information about TCP connections, IP datagrams etc.</para>     
    /// </summary>
    [Serializable]
    public class NetworkStatistics
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The DNS Domain name.</para>     
        /// </summary>
        [XmlAttribute]
        public String DomainName;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>IPV4 protocol specific statistics.</para>     
        /// </summary>
        [XmlElement]
        public IPVStats IPv4_Statistics;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>IPV6 protocol specific statistics.</para>     
        /// </summary>
        [XmlElement]
        public IPVStats IPv6_Statistics;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Namespace.</para>     
        /// </summary>
        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of active TCP connections.</para>     
        /// </summary>
        public List<TCP> TCP_Connections = new List<TCP>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public NetworkStatistics()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="ipGlobal">A instance of a providers implementation of the IPGlobalProperties class.</param>
        /// <param name="hasIPV4">Whether IPV4 is supported or not.</param>
        /// <param name="hasIPV6">Whether IPV6 is supported or not.</param>
        public NetworkStatistics(IPGlobalProperties ipGlobal, bool hasIPV4, bool hasIPV6)
        {
            DomainName = ipGlobal.DomainName;
            TCP tmpTCP;
            foreach (var con in ipGlobal.GetActiveTcpConnections())
            {
                // Listening sockets are skipped, so only connections with a remote end are listed.
                if (con.State != TcpState.Listen)
                {
                    tmpTCP = new TCP();
                    tmpTCP.State = con.State.ToString();
                    tmpTCP.Local = con.LocalEndPoint.ToString();
                    tmpTCP.Remote = con.RemoteEndPoint.ToString();
                    this.TCP_Connections.Add(tmpTCP);
                }
            }
            // These flags are set while adapters are enumerated. If that has not run first, both
            // are false and both statistics elements are omitted.
            if (hasIPV4)
            {
                IPv4_Statistics = new IPVStats();
                // The counters are cumulative totals since the stack started, not rates.
                DisplayIPStatistics(IPv4_Statistics, ipGlobal.GetIPv4GlobalStatistics());
            }

            if (hasIPV6)
            {
                IPv6_Statistics = new IPVStats();
                DisplayIPStatistics(IPv6_Statistics, ipGlobal.GetIPv6GlobalStatistics());
            }
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Display network statistics.</para>     
        /// </summary>
        /// <param name="ipStats">An IPvStats instance containing protocol specific settings.</param>
        /// <param name="ipStat">Network statistic provider implementation of the IPGlobalStatistics interface.</param>
        private void DisplayIPStatistics(IPVStats ipStats, IPGlobalStatistics ipStat)
        {

            ipStats.Packets_Received = ipStat.ReceivedPackets;
            ipStats.Received_Header_Errors = ipStat.ReceivedPacketsWithHeadersErrors;
            ipStats.Received_Address_Errors = ipStat.ReceivedPacketsWithAddressErrors;
            // Datagrams_Forwarded takes ReceivedPacketsForwarded, so the report names differ from
            // the .NET property names.
            ipStats.Datagrams_Forwarded = ipStat.ReceivedPacketsForwarded;
            ipStats.Unknown_Protocols_Received = ipStat.ReceivedPacketsWithUnknownProtocol;
            ipStats.Received_Packets_Discarded = ipStat.ReceivedPacketsDiscarded;
            ipStats.Received_Packets_Delivered = ipStat.ReceivedPacketsDelivered;
            ipStats.Reassembly_Required = ipStat.PacketReassembliesRequired;
            ipStats.Reassembly_Successful = ipStat.PacketsReassembled;
            ipStats.Reassembly_Failures = ipStat.PacketReassemblyFailures;
            ipStats.Datagrams_Successfuly_Fragmented = ipStat.PacketsFragmented;
            ipStats.Datagrams_Failing_Fragmentation = ipStat.PacketFragmentFailures;
            ipStats.Fragments_Created = ipStat.PacketsFragmented;
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Info about a TCP network connection.</para>     
    /// </summary>
    [Serializable]
    public class TCP
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The state of the TCP connection.</para>     
        /// </summary>
        [XmlAttribute]
        public String State;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The local endpoint of the connection.</para>     
        /// </summary>
        [XmlAttribute]
        public String Local;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The remote endpoint of the connection.</para>     
        /// </summary>
        [XmlAttribute]
        public String Remote;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Namespace.</para>     
        /// </summary>
        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public TCP()
        {

        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather IP transport protocol specific statistics, packets sent/recv/discarded, headers.</para>     
    /// </summary>
    [Serializable]
    public class IPVStats
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Packets_Received;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Received_Header_Errors;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Received_Address_Errors;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Datagrams_Forwarded;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Unknown_Protocols_Received;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Received_Packets_Discarded;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Received_Packets_Delivered;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Reassembly_Required;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Reassembly_Successful;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Reassembly_Failures;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Datagrams_Successfuly_Fragmented;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Datagrams_Failing_Fragmentation;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Packet received statistic.</para>     
        /// </summary>
        [XmlElement]
        public Int64 Fragments_Created;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public IPVStats()
        {
        }
    }
}
