using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using PISDK;
using System.Xml;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using PISDKCommon;
using PITimeServer;
using System.Net.NetworkInformation;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather diagnostic information about various PI Servers that this PI SDK is connected to. </para>     
    /// </summary>
    [Serializable]
    public class Servers
    {
        /// <summary>
        /// The XML serializer writes only public fields and properties, so this count and the
        /// private xmlns below are not written to the report.
        /// </summary>
        private int NumServers;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Xml Namespace</para>     
        /// </summary>
        [XmlAttribute]
        private readonly string xmlns = "www.vendor.example/PISDK-Diags.xsd";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> A list of PI Servers</para>     
        /// </summary>
        [XmlElement]
        public List<Server> Server = new List<Server>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        public Servers()
        {
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Run the report on the PI Servers.</para>     
        /// </summary>
        internal void collectNow()
        {
            // Each Server must already hold its piSrv from a constructor, because Collect uses it
            // directly.
            NumServers = Server.Count;
            foreach (Server SrvInfo in Server)
            {
                SrvInfo.Collect();
            }
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather information about a collective.</para>     
    /// </summary>
    [Serializable]
    public class Collective
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The number of collective members.</para>     
        /// </summary>
        [XmlAttribute]
        public int NumMembers;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of collective members.</para>     
        /// </summary>
        public List<Server> Servers;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        public Collective()
        {
            this.Servers = null;
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="srv">The PI Server object.</param>
        public Collective(PISDK.Server srv)
        {
            Servers = new List<Server>();
            NumMembers = 0;
            IPICollective info = (IPICollective)srv;
            Stopwatch timer;
            foreach (CollectiveMember LI_member in info.ListMembers())
            {
                // Members that fail to open are still counted. NumMembers can therefore exceed
                // Servers.Count.
                NumMembers++;
                try
                {

                    // Only MemberOpen is timed. The elapsed time is stored as TimeSpan text, for
                    // example "00:00:01.2345678".
                    timer = new Stopwatch();
                    timer.Start();
                    PISDK.Server dataServer = info.MemberOpen(LI_member, "");
                    timer.Stop();
                    // Passing true stops a member from expanding its own collective again, and
                    // guarantees it a ServerDiags.
                    Server Member = new Server(dataServer, true);
                    Member.ServerDiags.ConnectionTime = timer.Elapsed.ToString();
                    Servers.Add(Member);
                }
                catch (Exception)
                {
                    //  Server won't open.
                }

            }
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather server diagnostic information about each server.</para>     
    /// </summary>
    [Serializable]
    public class ServerDiags
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The server version.</para>     
        /// </summary>
        [XmlAttribute]
        public String Version;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Where the server is installed.</para>     
        /// </summary>
        [XmlAttribute]
        public String InstallPath;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The server ID.</para>     
        /// </summary>
        [XmlAttribute]
        public String ID;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Info about the Operating System. OSVersion=>VersionString</para>     
        /// </summary>
        [XmlAttribute]
        public String OSInfo;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Timezone offsite from UTC.</para>     
        /// </summary>
        [XmlAttribute]
        public String TZInfo;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The difference in time from UTC to local server time.</para>     
        /// </summary>
        [XmlAttribute]
        public Double UTC_Time_Diff;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The time taken to Connect to the PI Server.</para>     
        /// </summary>
        [XmlAttribute]
        public String ConnectionTime;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The time taken to perform a snapshot.</para>     
        /// </summary>
        [XmlAttribute]
        public String SnapshotRetrievalTime;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The Fully Qualified DNS name.</para>     
        /// </summary>
        [XmlAttribute]
        public String DNS_Name;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> And array of IP Addresses.</para>     
        /// </summary>
        [XmlArrayItem("IP_Address")]
        public String[] IP_Addresses;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of Host Entries.</para>     
        /// </summary>
        [XmlArrayItem("Host_Entry")]
        public String[] Host_Entries;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of ping results.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Ping;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of traceroute results.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Tracert;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of ping results from pinging via an IPV6 network.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Ping_IPV6;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An array of tracert results from specifically going via an IPV6 network.</para>     
        /// </summary>
        [XmlArrayItem("Out")]
        public String[] Tracert_IPV6;

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        public ServerDiags()
        {
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Gather information about a server.</para>     
    /// </summary>
    [Serializable]
    public class Server
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Information about a Collective.</para>     
        /// </summary>
        [XmlElement]
        public Collective Collective;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Server diagnotic information.</para>     
        /// </summary>
        [XmlElement]
        public ServerDiags ServerDiags;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The PI Server name.</para>     
        /// </summary>
        [XmlAttribute]
        public String Name;

        internal PISDK.Server piSrv;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        public Server()
        {
            return;
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="srv">The PI Server object.</param>
        public Server(PISDK.Server srv)
        {
            try
            {
                piSrv = srv; // Collect all other info later. 
                // The timed open happens before the collective check, so the server is connected
                // at this point.
                String connectionTime = GetConnectionTime();

                IPICollective info = (IPICollective)piSrv;
                if (info.IsCollectiveMember)
                {
                    // Closes the collective connection before each member is opened on its own.
                    piSrv.Close();
                    this.Collective = new Collective(piSrv);
                }
                else
                {
                    this.ServerDiags = new ServerDiags();
                    this.ServerDiags.ConnectionTime = connectionTime;
                }
            }
            catch (Exception e)
            {
                // Collective is assigned only after its constructor finishes, so on any failure
                // here it stays null and only this error text is reported.
                this.ServerDiags = new ServerDiags();
                this.ServerDiags.ConnectionTime = "Unable to connect: " + e.Message;
            }
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Class construction.</para>     
        /// </summary>
        /// <param name="srv">The PI Server object.</param>
        /// <param name="isMember">Whether it's a Collective member or not.</param>
        public Server(PISDK.Server srv, Boolean isMember)
        {
            piSrv = srv; // Collect all other info later. 

            IPICollective info = (IPICollective)piSrv;
            // Only a collective that is not itself being built as a member expands. That path
            // produces no ServerDiags of its own.
            if (!isMember && info.IsCollectiveMember)
            {
                this.Collective = new Collective(piSrv);
                return;
            }
            this.ServerDiags = new ServerDiags();
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Collect information about the PI Server.</para>     
        /// </summary>
        internal void Collect()
        {

            // Get all other info now that the initial connection information has been written.
            Name = piSrv.Name;
            if (this.Collective != null)
            {
                foreach (Server member in this.Collective.Servers)
                {
                    // member.ServerDiags is never null here, because members are built with
                    // isMember true. Each member is closed after its statistics are taken.
                    GetSnapshotTime(member.piSrv, member.ServerDiags);
                    try
                    {
                        PISDKDiagnostics.printNetStats(member.ServerDiags, member.piSrv);
                        member.piSrv.Close();
                    }
                    catch (Exception)
                    { }
                }
            }
            else
            {
                try
                {
                    // A standalone server is normally still open from the constructor, so it is
                    // reopened only if the connection has dropped.
                    if (!piSrv.Connected)
                    {
                        piSrv.Open("");
                    }
                    if (piSrv.Connected)
                    {
                        GetSnapshotTime(piSrv, this.ServerDiags);
                        // The name is read again once connected.
                        Name = piSrv.Name;
                        PISDKDiagnostics.printNetStats(this.ServerDiags, piSrv);
                        piSrv.Close();
                    }
                }
                catch (Exception)
                { }
            }
        }

        internal String GetConnectionTime()
        {
            Stopwatch t1 = new Stopwatch();
            t1.Start();

            piSrv.Open(""); // Force a connection.

            t1.Stop();
            return t1.Elapsed.ToString();
        }

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Acquire the time to  perform a snapshot.</para>     
        /// </summary>
        /// <param name="targetServer">The PI Server object.</param>
        /// <param name="serverDiags">An instance of the PI ServerDiagsInfo object.</param>
        internal void GetSnapshotTime(PISDK.Server targetServer, ServerDiags serverDiags)
        {
            // Get Snapshot time from tag "Sinusoid"
            try
            {
                // The timing test needs a point named "sinusoid". Any failure, not only a missing
                // point, is reported as "Test tag does not exist".
                PIPoint sinTag = targetServer.PIPoints["sinusoid"];
                Stopwatch t0 = new Stopwatch();
                t0.Start();
                // Only the snapshot read is timed, not the point lookup.
                PIValue pival = sinTag.Data.Snapshot;  // Force the data to be sent across the network.
                t0.Stop();

                serverDiags.SnapshotRetrievalTime = t0.Elapsed.ToString();
            }
            catch
            {
                serverDiags.SnapshotRetrievalTime = "Test tag does not exist";
            }
        }
    }


}
