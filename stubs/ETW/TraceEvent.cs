// Stand-in for the event of the TraceEvent package (Microsoft.Diagnostics.Tracing.TraceEvent): one event of a
// provider as a trace session delivers it, here read from the event feed on this machine (EventFeed.cs). The
// events are message events: their text is the formatted message and the one payload value.
using System;
using System.Globalization;

namespace Microsoft.Diagnostics.Tracing
{
    public enum TraceEventLevel
    {
        Always = 0,
        Critical = 1,
        Error = 2,
        Warning = 3,
        Informational = 4,
        Verbose = 5,
    }

    public enum TraceEventID : ushort
    {
        Illegal = 0xFFFF,
    }

    public class TraceEvent
    {
        private readonly string _message;

        internal TraceEvent(DateTime timeStamp, Guid provider, TraceEventLevel level, ulong keywords, int processId, int threadId, string processName, string message)
        {
            TimeStamp = timeStamp;
            ProviderGuid = provider;
            Level = level;
            Keywords = keywords;
            ProcessID = processId;
            ThreadID = threadId;
            ProcessName = processName;
            _message = message;
        }

        public DateTime TimeStamp { get; private set; }
        public Guid ProviderGuid { get; private set; }
        public TraceEventLevel Level { get; private set; }
        public ulong Keywords { get; private set; }
        public int ProcessID { get; private set; }
        public int ThreadID { get; private set; }
        public string ProcessName { get; private set; }

        /// <summary>Message events carry no event ID of their own.</summary>
        public TraceEventID ID { get { return 0; } }

        public string TaskName { get { return string.Empty; } }

        public string FormattedMessage { get { return _message; } }

        public object PayloadValue(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException("index");
            return _message;
        }

        public string PayloadString(int index, IFormatProvider formatProvider = null)
        {
            return (string)PayloadValue(index);
        }

        public string Dump(bool includePrettyPrint = false, bool truncateDump = false)
        {
            string message = truncateDump && _message.Length > 1000 ? _message.Substring(0, 1000) + "..." : _message;
            return string.Format(CultureInfo.InvariantCulture, "<Event TimeStamp=\"{0:o}\" Provider=\"{1}\" Level=\"{2}\" PID=\"{3}\" TID=\"{4}\" ProcessName=\"{5}\" FormattedMessage=\"{6}\"/>",
                TimeStamp, ProviderGuid, Level, ProcessID, ThreadID, ProcessName, message);
        }

        public override string ToString()
        {
            return Dump();
        }
    }
}
