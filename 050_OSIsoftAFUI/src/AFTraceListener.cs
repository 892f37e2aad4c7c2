using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Relays the trace messages of this program to a control that shows them, such as the case runner.
    /// </summary>
    public class AFTraceListener : TraceListener
    {
        private readonly IAFTraceSource mSource;
        private readonly System.Text.StringBuilder mPending = new System.Text.StringBuilder();

        /// <summary>Starts relaying the trace messages of this program to the source until disposed.</summary>
        public AFTraceListener(IAFTraceSource source)
        {
            mSource = source;
            Trace.Listeners.Add(this);
        }

        /// <summary>Text without a line end is kept until the line is completed.</summary>
        public override void Write(string message)
        {
            mPending.Append(message);
        }

        public override void WriteLine(string message)
        {
            mPending.Append(message);
            string text = mPending.ToString();
            mPending.Length = 0;
            if (mSource != null)
                mSource.WriteLine(text);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
                return;
            if (mSource != null)
                mSource.WriteLine(eventType, message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            TraceEvent(eventCache, source, eventType, id, args == null || args.Length == 0 ? format : string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
