// Stand-in for event tracing for Windows: the events of the providers on this machine. Each traced process
// appends its events to its own file, <feed folder>/<process id>.feed, one line an event; a trace session reads
// every file of the folder from where it stood when the session was made. The feed folder is the environment
// variable ETW_STANDIN_DIR, else ETWStandIn under the temporary folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Diagnostics.Tracing;

namespace ETWStandIn
{
    internal static class EventFeed
    {
        internal const string FolderSetting = "ETW_STANDIN_DIR";
        private const string Extension = ".feed";

        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderSetting);
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "ETWStandIn");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string[] Files()
        {
            return Directory.GetFiles(Folder, "*" + Extension);
        }

        /// <summary>One event as a line: UTC ticks, provider, level, keywords, process, thread, process name, message.</summary>
        internal static string Format(Guid provider, TraceEventLevel level, ulong keywords, int processId, int threadId, string processName, string message)
        {
            return string.Join("\t", new[]
            {
                DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture),
                provider.ToString("D"),
                ((int)level).ToString(CultureInfo.InvariantCulture),
                keywords.ToString(CultureInfo.InvariantCulture),
                processId.ToString(CultureInfo.InvariantCulture),
                threadId.ToString(CultureInfo.InvariantCulture),
                Escape(processName),
                Escape(message),
            });
        }

        internal static TraceEvent Parse(string line)
        {
            string[] f = line.Split('\t');
            if (f.Length != 8)
                return null;
            return new TraceEvent(
                new DateTime(long.Parse(f[0], CultureInfo.InvariantCulture), DateTimeKind.Utc).ToLocalTime(),
                new Guid(f[1]),
                (TraceEventLevel)int.Parse(f[2], CultureInfo.InvariantCulture),
                ulong.Parse(f[3], CultureInfo.InvariantCulture),
                int.Parse(f[4], CultureInfo.InvariantCulture),
                int.Parse(f[5], CultureInfo.InvariantCulture),
                Unescape(f[6]),
                Unescape(f[7]));
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char n = text[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Appends an event of this process to its feed file.</summary>
        internal static void Append(string line)
        {
            string file = Path.Combine(Folder, Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture) + Extension);
            using (var stream = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    /// <summary>
    /// Reads the feed files from the positions they had when the reader was made: new files from their start,
    /// complete lines only.
    /// </summary>
    internal sealed class EventFeedReader
    {
        private readonly Dictionary<string, long> _positions = new Dictionary<string, long>(StringComparer.Ordinal);

        internal EventFeedReader()
        {
            foreach (string file in EventFeed.Files())
                _positions[file] = new FileInfo(file).Length;
        }

        internal IEnumerable<TraceEvent> ReadNew()
        {
            var events = new List<TraceEvent>();
            foreach (string file in EventFeed.Files())
            {
                long position;
                _positions.TryGetValue(file, out position);
                byte[] data;
                try
                {
                    using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        if (stream.Length <= position)
                            continue;
                        stream.Position = position;
                        data = new byte[stream.Length - position];
                        int read = 0;
                        while (read < data.Length)
                        {
                            int n = stream.Read(data, read, data.Length - read);
                            if (n <= 0)
                                break;
                            read += n;
                        }
                    }
                }
                catch (IOException)
                {
                    continue;
                }
                int end = Array.LastIndexOf(data, (byte)'\n');
                if (end < 0)
                    continue;
                _positions[file] = position + end + 1;
                foreach (string line in Encoding.UTF8.GetString(data, 0, end).Split('\n'))
                {
                    TraceEvent e = line.Length == 0 ? null : EventFeed.Parse(line);
                    if (e != null)
                        events.Add(e);
                }
            }
            events.Sort((a, b) => a.TimeStamp.CompareTo(b.TimeStamp));
            return events;
        }
    }

    /// <summary>
    /// The provider side: a TraceListener that puts what a trace source (or System.Diagnostics.Trace) of a traced
    /// program writes on the feed as events of one provider, the GUID given as initializeData. A program adds it
    /// in its configuration, e.g. to the source "AFSDK" for the AF provider and to the trace listeners (with the
    /// switch "PINetTrace") for the PI provider.
    /// </summary>
    public sealed class EventFeedListener : TraceListener
    {
        private readonly Guid _provider;
        private readonly StringBuilder _pending = new StringBuilder();
        private static readonly Process Current = Process.GetCurrentProcess();

        public EventFeedListener(string provider)
        {
            _provider = new Guid(provider);
        }

        private void Emit(TraceEventLevel level, string message)
        {
            string line = EventFeed.Format(_provider, level, 0, Current.Id, Thread.CurrentThread.ManagedThreadId, Current.ProcessName, message);
            lock (_pending)
                EventFeed.Append(line);
        }

        public override void Write(string message)
        {
            lock (_pending)
                _pending.Append(message);
        }

        public override void WriteLine(string message)
        {
            string text;
            lock (_pending)
            {
                text = _pending.Append(message).ToString();
                _pending.Length = 0;
            }
            Emit(LevelOf(text), text);
        }

        /// <summary>
        /// A plain trace line is informational, unless it starts like the lines of a tracer that writes its severity
        /// in front of the message ("time: (Severity): message").
        /// </summary>
        private static TraceEventLevel LevelOf(string text)
        {
            Match m = SeverityPrefix.Match(text);
            TraceEventType type;
            if (m.Success && Enum.TryParse(m.Groups[1].Value, out type))
                return LevelOf(type);
            return TraceEventLevel.Informational;
        }

        private static readonly Regex SeverityPrefix = new Regex(@"^[0-9:.]+: \((\w+)\): ");

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
                return;
            Emit(LevelOf(eventType), message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            TraceEvent(eventCache, source, eventType, id, args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }

        private static TraceEventLevel LevelOf(TraceEventType type)
        {
            switch (type)
            {
                case TraceEventType.Critical: return TraceEventLevel.Critical;
                case TraceEventType.Error: return TraceEventLevel.Error;
                case TraceEventType.Warning: return TraceEventLevel.Warning;
                case TraceEventType.Verbose: return TraceEventLevel.Verbose;
                default: return TraceEventLevel.Informational;
            }
        }
    }
}
