using System;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// This class provides the methods necessary to log
    /// Telemetry
    /// </summary>
    internal static class ANTelemetryTrace
    {
        private static IANTelemetryTraceWriter _overrideTraceWriter;

        private static IANTelemetryTraceWriter Writer
        {
            get
            {
                // An override set by SetTraceWriter takes precedence until Reset is called.
                return _overrideTraceWriter ?? _productionWriter;
            }
        }

        /// <summary>
        /// This methods traces telemetry data.
        /// Like statistics report for instance.
        /// </summary>
        /// <typeparam name="T">Type of the data to Post.</typeparam>
        /// <param name="report">Telemetry report to post.</param>
        public static void TraceData<T>(ANTelemetryReport<T> report) where T : struct
        {
            if (report != null)
            {
                Writer.TraceData(report.GetData());
            }
        }

        /// <summary>
        /// This methods traces generic telemetry data. Like statistics report for instance.
        /// </summary>
        public static void TraceData(ANReportData reportData)
        {
            if (reportData != null)
            {
                Writer.TraceData(reportData);
            }
        }

        /// <summary>
        /// This method traces generic telemetry data, based on coolDown period passed as parameter.
        /// </summary>
        /// <returns>True if telemetry data sent to receipient, False otherwise.</returns>
        public static bool TraceData<T>(Func<ANTelemetryReport<T>> dataGetter, TimeSpan frequency, ref object cookie) where T : struct
        {
            if (dataGetter == null)
            {
                throw new ArgumentNullException(nameof(dataGetter));
            }

            // A null cookie means nothing has been sent yet, so the first call always traces.
            var lastSentTime = DateTime.MinValue;

            try
            {
                if (cookie != null)
                {
                    lastSentTime = (DateTime)cookie;
                }
            }
            catch (System.InvalidCastException)
            {
                // A cookie that is not a DateTime makes the call report not-sent without tracing.
                return false;
            }

            try
            {
                // The cookie is updated only after a successful trace, so a failure lets the next
                // call try again.
                if (DateTime.UtcNow.Subtract(lastSentTime) >= frequency)
                {
                    ANTelemetryTrace.TraceData<T>(dataGetter());
                    cookie = DateTime.UtcNow;           // update last sent time.
                    return true;
                }
            }
            catch (System.Exception)
            {

            }

            return false;
        }

        public static void TraceUserActionData(string action, string actionMethod, string actionPrefix = null)
        {
            // With a prefix the name becomes "prefix_action", e.g. "Editor_Save".
            ANTelemetryUserActionData reportData = new ANTelemetryUserActionData(actionPrefix == null ? action : actionPrefix + "_" + action, actionMethod);
            Writer.TraceData(reportData);
        }

        public static void TraceUserActionData(Enum action, Enum actionMethod)
        {
            ANTelemetryUserActionData reportData = new ANTelemetryUserActionData(action.ToString(), actionMethod.ToString());
            Writer.TraceData(reportData);
        }

        internal static void SetTraceWriter(IANTelemetryTraceWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            _overrideTraceWriter = writer;
        }

        internal static void Reset()
        {
            _overrideTraceWriter = null;
        }

        private static IANTelemetryTraceWriter GetProductionTraceWriter()
        {
            return new DefaultTelemetryTraceWriter();
        }

        /// <summary>
        /// This is declared after the members that use it, but static field initialization still
        /// runs before first use.
        /// </summary>
        static IANTelemetryTraceWriter _productionWriter = GetProductionTraceWriter();

    }
}
