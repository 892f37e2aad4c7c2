/*
 * Forwards .NET trace output into an AFCaseLog. The constructor registers the listener with
 * AFTrace, and Close removes it again; Dispose(true) also goes through Close. Traced events become
 * log lines whose severity comes from their TraceEventType. Text from plain Write calls is held
 * back until a WriteLine or Flush ends the line. After Close, every trace and write method returns
 * without writing.
 */
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using System.Diagnostics;
using System.Text;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Trace listener that writes the trace output into an <see cref="AFCaseLog"/>.
    /// </summary>
    internal class AFCaseLogTraceListener : TraceListener
    {
        /// <summary>
        /// Set to null by Close. Each trace and write method tests this field first, so any output
        /// after closing is dropped.
        /// </summary>
        private AFCaseLog _log;
        /// <summary>
        /// Holds text from Write calls that no WriteLine or Flush has ended yet. It is created only
        /// on the first Write.
        /// </summary>
        private StringBuilder _msgLine;

        public AFCaseLogTraceListener(AFCaseLog log)
        {
            _log = log;
            // Output starts reaching the log as soon as the listener is built, and keeps coming
            // until Close or Dispose unregisters it.
            AFTrace.AddListener(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        public override void Close()
        {
            AFTrace.RemoveListener(this);
            _log = null;
            base.Close();
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if (_log == null)
            {
                return;
            }

            // With no Filter, everything is logged. The single data object goes in the filter's
            // data1 slot, and the message slots are left null.
            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, null, null, data, null))
            {
                _log.WriteLine(TraceEventType2AFLogSeverity(eventType), data != null ? data.ToString() : Properties.Resources.MSG_NULL);
            }
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
        {
            if (_log == null)
            {
                return;
            }

            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, data))
            {
                // A null or empty array still writes one line, using the MSG_NULL resource text.
                if (data == null || data.Length == 0)
                {
                    _log.WriteLine(TraceEventType2AFLogSeverity(eventType), Properties.Resources.MSG_NULL);
                    return;
                }

                // The items are joined with ", ", and a null item adds nothing between its
                // separators. For example, {1, null, "x"} becomes "1, , x".
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    if (i != 0)
                    {
                        text.Append(", ");
                    }
                    if (data[i] != null)
                    {
                        text.Append(data[i].ToString());
                    }
                }
                _log.WriteLine(TraceEventType2AFLogSeverity(eventType), text.ToString());
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (_log == null)
            {
                return;
            }

            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
            {
                _log.WriteLine(TraceEventType2AFLogSeverity(eventType), message);
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (_log == null)
            {
                return;
            }

            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
            {
                // The format and arguments are combined with AFSupport.FormatString before
                // writing, so the log stores only the finished text.
                _log.WriteLine(TraceEventType2AFLogSeverity(eventType), AFSupport.FormatString(format, args));
            }
        }

        public override void Write(string message)
        {
            if (_log == null)
            {
                return;
            }

            if (_msgLine == null)
            {
                _msgLine = new StringBuilder();
            }
            _msgLine.Append(message);
        }

        public override void WriteLine(string message)
        {
            if (_log == null)
            {
                return;
            }

            // Pending Write text and this message form one log line. For example, Write("a") then
            // WriteLine("b") logs "ab". Setting Length to 0 empties the buffer so it can be
            // reused.
            if (_msgLine != null && _msgLine.Length > 0)
            {
                _msgLine.Append(message);
                _log.WriteLine(_msgLine.ToString());
                _msgLine.Length = 0;
                return;
            }
            _log.WriteLine(message);
        }

        public override void Flush()
        {
            if (_log == null)
            {
                return;
            }

            // Pending partial text is written as its own line, so nothing buffered is lost when
            // the trace system flushes.
            if (_msgLine != null && _msgLine.Length > 0)
            {
                _log.WriteLine(_msgLine.ToString());
                _msgLine.Length = 0;
            }
            base.Flush();
        }

        private static AFLogSeverity TraceEventType2AFLogSeverity(TraceEventType eventType)
        {
            AFLogSeverity severity;
            // Critical and Error map to Error, and Warning maps to Warning. Every other type, such
            // as Information, Verbose, Start or Stop, maps to Information.
            switch (eventType)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    severity = AFLogSeverity.Error;
                    break;
                case TraceEventType.Warning:
                    severity = AFLogSeverity.Warning;
                    break;
                default:
                    severity = AFLogSeverity.Information;
                    break;
            }
            return severity;
        }
    }
}
