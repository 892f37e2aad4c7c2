/*
 * Brackets a traced operation with related ETW start and stop events that share a call ID, taken
 * from a process-wide counter with Interlocked.Increment. A call ID of zero means the region is
 * not traced, which is how the shared NotTraced instance and an ended region make every member a
 * no-op. Dispose writes the stop event with the elapsed milliseconds and the region title, then
 * zeroes the ID so that a second Dispose writes nothing.
 */
using OSIsoft.AF.Properties;
using System;
using System.Globalization;
using System.Threading;

namespace OSIsoft.AF.Diagnostics
{
    internal sealed class AFETWTraceRegion : IDisposable
    {
        public void Dispose()
        {
            if (!IsTraced)
            {
                return;
            }

            int duration = (_duration != null) ? _duration.ElapsedMilliseconds : -1;
            AFETWTraceProvider.EventWriteRelatedMessageStop(CallId, _regionMessage, duration);
            _duration = null;
            _regionMessage = null;
            CallId = 0;
        }

        internal static readonly AFETWTraceRegion NotTraced = new AFETWTraceRegion(0);
        private const long NotTracedId = 0;
        private AFStopwatch _duration;
        private string _regionMessage = string.Empty;
        private static long _lastCallId = 0;
        private long CallId { get; set; }

        /// <summary>
        /// Constructor required for creating a special NotTraced trace region to streamline tracing code design.
        /// </summary>
        private AFETWTraceRegion(long callId)
        {
            // The stopwatch starts at construction, so the duration reported by Dispose covers the
            // region's whole lifetime.
            _duration = new AFStopwatch();
            CallId = callId;
        }

        internal AFETWTraceRegion(string regionName)
            :this(Interlocked.Increment(ref _lastCallId))        
        {                    
            // Without a name, no start event is written here, and the title is taken from the
            // first Write call instead.
            if (!String.IsNullOrEmpty(regionName))
            {
                _regionMessage = regionName;
                AFETWTraceProvider.EventWriteRelatedMessageStart(CallId, regionName);
            }
        }

        internal AFETWTraceRegion()
            : this(Interlocked.Increment(ref _lastCallId))
        {        
        }

        internal AFETWTraceBuffer GetBeginRegionBuffer()
        {
            if (!IsTraced)
            {
                return null;
            }

            AFETWTraceBuffer buffer = new AFETWTraceBuffer();
            buffer.AppendFormat(NonTranslatable.ETW_BeginWithCallId, CallId.ToString(CultureInfo.InvariantCulture));        
            return buffer;
        }

        internal AFETWTraceBuffer GetEndRegionBuffer()
        {
            if (!IsTraced)
            {
                return null;
            }

            AFETWTraceBuffer buffer = new AFETWTraceBuffer();
            buffer.AppendFormat(NonTranslatable.ETW_EndWithCallId, CallId.ToString(CultureInfo.InvariantCulture));            
            // Zeroing the ID ends tracing, so a later Dispose writes no stop event.
            CallId = 0;
            return buffer;
        }

        internal bool IsTraced 
        { 
            get 
            {                   
                return (CallId != 0);
            } 
        }

        internal void Write(string format, params object[] args)
        {
            if (!IsTraced)
            {
                return;
            }

            if (string.IsNullOrEmpty(_regionMessage) && format.Length > 0)
            {
                // Use the text up to the first comma as the title
                int index = format.IndexOf(',');
                // For example, "GetElements, count={0}" gives the title "GetElements". A format
                // with no comma, or one that starts with a comma, is used whole.
                _regionMessage = format.Substring(0, (index > 0 && index < format.Length) ? index : format.Length);
            }

            AFETWTraceBuffer buffer = GetBeginRegionBuffer();
            if (buffer == null)
            {
                return;
            }

            buffer.AppendFormat(format, args);
            buffer.FlushStart(CallId);
        }

        internal void Write(Exception ex)
        {
            if (!IsTraced)
            {
                return;
            }

            string s = AFETWTrace.Format(ex);
            AFETWTraceProvider.EventWriteRelatedMessage(CallId, s);
        }
    }
}
