using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSISoft.PISDKDiagnostics
{
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Message log information about PI.</para>
    /// </summary>
    /// 
    [Serializable]
    public class PIMessages
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> An identifier for the machine that we're pulling messages from.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String MachineName;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> A list of PI log messages.</para>
        /// </summary>
        /// 
        public List<PIMessage> PIMessageList = new List<PIMessage>();
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>What type of message log.  Is it a live server log of a collected historial log.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public MessageLogType Type = MessageLogType.I_LIVE;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Currently not used.  Always ServerLog.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String LogType = "ServerLog";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> How many messages were acquired.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String MessageCount = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Currently not used. .</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String CultureInfo = "";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Xml namespace</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PIMessages()
        {
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> PI Server message log information.</para>
    /// </summary>
    /// 
    [Serializable]
    public class PIMessage
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The name of the machine the message is from.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String MachineName;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message ID.</para>
        /// </summary>
        /// 
        [XmlElement]
        public int MessageID;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The PI Server Process ID.</para>
        /// </summary>
        /// 
        [XmlElement]
        public int PID;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The date and time the log message was acquired.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String MessageTime;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>The program name</para>
        /// </summary>
        /// 
        [XmlElement]
        public String ProcessName;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String Message;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message category.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String Category;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message priority.</para>
        /// </summary>
        /// 
        [XmlElement]
        public int Priority;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message severity.</para>
        /// </summary>
        /// 
        [XmlElement]
        public FriendlySeverity MessageSeverity;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> From what Host.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String ProcessHost = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Which Windows User.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String ProcessOSUser = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Which PI user.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String ProcessPIUser = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Where it originated.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String Source1 = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Originated Host.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String Source2 = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Originated Source.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String Source3 = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Originated Host.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String OriginatingHost = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Which Windows user created the messages.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String OriginatingOSUser = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> Which PI user created the messages.</para>
        /// </summary>
        /// 
        [XmlElement]
        public String OriginatingPIUser = "";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public PIMessage()
        {
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Windows system event log messages.</para>
    /// </summary>
    /// 
    [Serializable]
    public class SystemEventLogs
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> System event log information.</para>
        /// </summary>
        /// 
        [XmlElement]
        public List<SystemLog> SystemLog = new List<SystemLog>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Xml namespace</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public SystemEventLogs()
        {
        }
    }
    
    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> System log information about a specific log.</para>
    /// </summary>
    /// 
    [Serializable]
    public class SystemLog
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> How many messages were acquired from this log.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public int MsgCount;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The name of the log.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public string LogName = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The list of event log messages.</para>
        /// </summary>
        ///
        [XmlElement]
        public List<EvLogEntry> Event = new List<EvLogEntry>();

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public SystemLog()
        {
        }
    }

    ///\internal
    /// <summary>
    /// <para><c>(Internal)</c> Event log message entry.</para>
    /// </summary>
    /// 
    [Serializable]
    public class EvLogEntry
    {
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message ID.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public long InstanceID;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The time the message was created.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String MessageTime;
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message source.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String Source = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message category.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String Category = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The type of event log message.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String EntryType = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The Windows user the message was created by.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String UserName = "";
        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c> The message.</para>
        /// </summary>
        /// 
        [XmlAttribute]
        public String Message = "";

        ///\internal
        /// <summary>
        /// <para><c>(Internal)</c>Class Construction.</para>
        /// </summary>
        public EvLogEntry()
        {
        }
    }
}
