// Stand-in for the COM client library (PISDK): the message logs, the library's own (pisdk.log) and
// each server's (<server>.log), kept in the stand-in's archive directory (Archive.cs), one message
// a line: UTC seconds, severity, ID, program, category, source, text.
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class MessageLogObject : MessageLog2, IMessageSendNames, IMessageFilterNames
    {
        private readonly string _server;

        internal MessageLogObject(string server)
        {
            _server = server;
        }

        public IMessageSendNames MessageSendNames
        {
            get { return this; }
        }

        public IMessageFilterNames MessageFilterNames
        {
            get { return this; }
        }

        public string SeverityOverride
        {
            get { return "SeverityOverride"; }
        }

        public string Category
        {
            get { return "Category"; }
        }

        public string Source1_Filter
        {
            get { return "Source1"; }
        }

        public void PutString(string Message)
        {
            Write(pisdkSeverityLevel.slInformation, "", Message);
        }

        /// <summary>Logs each value of <paramref name="Messages"/>; the options may set the severity and category.</summary>
        public void SendLogMessage(int Reserved, NamedValues Messages, NamedValues Options = null)
        {
            pisdkSeverityLevel severity = pisdkSeverityLevel.slInformation;
            string category = "";
            if (Options != null)
            {
                foreach (NamedValue option in Options)
                {
                    if (option.Name == SeverityOverride)
                        severity = (pisdkSeverityLevel)Convert.ToInt32(option.Value, CultureInfo.InvariantCulture);
                    else if (option.Name == Category)
                        category = Convert.ToString(option.Value, CultureInfo.InvariantCulture);
                }
            }
            foreach (NamedValue message in Messages)
                Write(severity, category, Convert.ToString(message.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The messages logged between the two local times, at most <paramref name="MaxCount"/>, whose program and text match
        /// the masks ("*" any), whose ID is <paramref name="ID"/> (-1 any), as severe as <paramref name="Severity"/> or more
        /// (slNoSeverity any), and whose source matches a Source1 filter, if one is given.
        /// </summary>
        public LogMessagesEx List2(DateTime StartTime, DateTime EndTime, int MaxCount, string ProgramName, string MessageMask, int ID,
            pisdkSeverityLevel Severity, NamedValues Filters, PIAsynchStatus asynchStatus, int Reserved)
        {
            double from = Times.Seconds(StartTime), to = Times.Seconds(EndTime);
            string source = null;
            if (Filters != null)
            {
                foreach (NamedValue filter in Filters)
                {
                    if (filter.Name == Source1_Filter)
                        source = Convert.ToString(filter.Value, CultureInfo.InvariantCulture);
                }
            }
            List<LogMessage2> found = new List<LogMessage2>();
            foreach (string line in Archive.ReadLog(_server))
            {
                LogMessageItem message = LogMessageItem.Parse(line);
                if (message == null || message.Seconds < Math.Min(from, to) || message.Seconds > Math.Max(from, to))
                    continue;
                if (!Matches(ProgramName, message.ProgramName) || !Matches(MessageMask, message.message) || (ID != -1 && ID != message.ID)
                    || (Severity != pisdkSeverityLevel.slNoSeverity && message.Severity > Severity) || (!string.IsNullOrEmpty(source) && !Matches(source, message.Source1)))
                    continue;
                found.Add(message);
                if (MaxCount > 0 && found.Count == MaxCount)
                    break;
            }
            LogMessagesObject result = new LogMessagesObject(found);
            if (asynchStatus != null)
            {
                ((IPIAsynchStatusInt)asynchStatus).AttachInternalResult(result);
                asynchStatus.SetComplete();
            }
            return result;
        }

        private void Write(pisdkSeverityLevel severity, string category, string text)
        {
            Process process = Process.GetCurrentProcess();
            Archive.AppendLog(_server, string.Join("\t", Times.Now.ToString("R", CultureInfo.InvariantCulture), ((int)severity).ToString(CultureInfo.InvariantCulture), "0",
                process.ProcessName, Clean(category), "", Clean(text), process.Id.ToString(CultureInfo.InvariantCulture), Environment.MachineName, Environment.UserName));
        }

        private static string Clean(string text)
        {
            return (text ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        private static bool Matches(string mask, string text)
        {
            if (string.IsNullOrEmpty(mask) || mask == "*")
                return true;
            return Regex.IsMatch(text ?? "", "^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class LogMessagesObject : LogMessagesEx
    {
        private readonly List<LogMessage2> _messages;

        internal LogMessagesObject(List<LogMessage2> messages)
        {
            _messages = messages;
        }

        public int Count
        {
            get { return _messages.Count; }
        }

        public LogMessage2 this[int Index]
        {
            get { return _messages[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _messages.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class LogMessageItem : LogMessage2
    {
        internal double Seconds;

        internal static LogMessageItem Parse(string line)
        {
            string[] f = line.Split('\t');
            if (f.Length < 10)
                return null;
            double seconds = double.Parse(f[0], CultureInfo.InvariantCulture);
            return new LogMessageItem
            {
                Seconds = seconds,
                Severity = (pisdkSeverityLevel)int.Parse(f[1], CultureInfo.InvariantCulture),
                ID = int.Parse(f[2], CultureInfo.InvariantCulture),
                ProgramName = f[3],
                Category = f[4],
                Source1 = f[5],
                message = f[6],
                PID = int.Parse(f[7], CultureInfo.InvariantCulture),
                ProcessHost = f[8],
                OriginatingHost = f[8],
                ProcessOSUser = f[9],
                OriginatingOSUser = f[9],
            };
        }

        public int ID { get; private set; }
        public string message { get; private set; }
        public DateTime LogTime { get { return LoggedPITime.LocalDate; } }
        public PITimeServer.PITime LoggedPITime { get { return Times.Time(Seconds); } }
        public pisdkSeverityLevel Severity { get; private set; }
        public string Category { get; private set; }
        /// <summary>
        /// Priority is always 0 here, and Source2 and the PI users below are always empty, since
        /// the stub's log lines hold no such fields; PISDK returns the values logged with the
        /// message.
        /// </summary>
        public int Priority { get { return 0; } }
        public string ProgramName { get; private set; }
        public int PID { get; private set; }
        public string Source1 { get; private set; }
        public string Source2 { get { return ""; } }
        public string ProcessHost { get; private set; }
        public string ProcessOSUser { get; private set; }
        public string ProcessPIUser { get { return ""; } }
        public string OriginatingHost { get; private set; }
        public string OriginatingOSUser { get; private set; }
        public string OriginatingPIUser { get { return ""; } }
    }
}
