using OSIsoft.AN.WCF;
using System;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// This is the base class for actual telemetry data writer.
    /// </summary>
    abstract class ANTelemetryTraceWriterBase : IANTelemetryTraceWriter
    {
        private int _failureCount;
        private DateTime _lastDisabledTime;
        private object _writerStateLock = new object();

        /// <summary>
        /// The writer starts enabled with a zero failure count; the limit and wait time are fixed
        /// for its lifetime.
        /// </summary>
        protected ANTelemetryTraceWriterBase(int allowedFailureCount, TimeSpan waitTime)
        {
            // enabled on create
            IsEnabled = true;

            MaxAllowedFailureCount = allowedFailureCount;
            WaitTimeToReEnable = waitTime;
        }

        /// <summary>
        /// Max number of allowed failure. 
        /// Default is 5. If reached, we will disable the writer.
        /// </summary>
        internal int MaxAllowedFailureCount { get; private set; }

        /// <summary>
        /// If we disable the writer because of errors, we wait for this amount of time before re-try.
        /// Default is 8 hours
        /// </summary>
        internal TimeSpan WaitTimeToReEnable { get; private set; }

        /// <summary>
        /// Determines whether the writer is enabled.
        /// </summary>
        internal bool IsEnabled { get; set; }

        /// <summary>
        /// Trace the Telemetry data
        /// </summary>
        public void TraceData(ANTelemetryData traceData)
        {
            // Data arriving while the writer is disabled is dropped without any trace rather than
            // queued.
            if (CheckForReEnabling())
            {
                try
                {
                    OnTraceData(traceData);
                }
                catch (Exception ex)
                {
                    // Any exception from the concrete writer is counted here and never reaches the
                    // caller.
                    OnWriterActionFailed(ex);
                }
            }
        }

        /// <summary>
        /// Handles the trace data.
        /// </summary>
        /// <param name="traceData">The trace data.</param>
        protected virtual void OnTraceData(ANTelemetryData traceData)
        {
        }

        /// <summary>
        /// Called when writer action failed.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected void OnWriterActionFailed(Exception ex)
        {
            var shouldNotify = false;
            lock (_writerStateLock)
            {
                // The writer is disabled only when the count goes past the limit, so with the
                // default of 5 the sixth failure disables it.
                _failureCount++;
                if (_failureCount > MaxAllowedFailureCount)
                {
                    IsEnabled = false;
                    _lastDisabledTime = DateTime.UtcNow;
                    shouldNotify = true;
                }
            }

            // The trace is written outside the lock so logging never holds up other threads
            // checking the writer state.
            if (shouldNotify)
            {
                ANTrace.TraceDetail(ex, "Exceeded maximum number ({0}) of failures. Disabled logging telemetry data.", MaxAllowedFailureCount);
            }
        }

        /// <summary>
        /// Checks for le-enabling the writer.
        /// </summary>
        private bool CheckForReEnabling()
        {
            bool isEnabled;
            lock (_writerStateLock)
            {
                if (!IsEnabled)
                {
                    // is it time to reset the state?
                    if ( DateTime.UtcNow.Subtract(_lastDisabledTime) >= WaitTimeToReEnable)
                    {
                        // Re-enabling clears the failure count so the writer again tolerates the
                        // full number of failures before the next pause.
                        _failureCount = 0;
                        _lastDisabledTime = DateTime.MinValue;
                        IsEnabled = true;
                    }
                }
                isEnabled = IsEnabled;
            }

            return isEnabled;
        }
    }
}
