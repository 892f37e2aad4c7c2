using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Event Argument for TraceData events.
    /// </summary>
    public class TraceDataEventArgs : System.EventArgs
    {
        /// <summary>
        /// TraceDataEventArgs Constructor
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="message"></param>
        public TraceDataEventArgs(System.Diagnostics.TraceEventType eventType, string message)
        {
            // Stamped with local time at construction; the setter can override it.
            EventTime = System.DateTime.Now; 
            TraceEventType = eventType;
            Message = message;
        }
        /// <summary>
        /// Trace Event Type
        /// </summary>
        protected System.Diagnostics.TraceEventType mTraceEventType = System.Diagnostics.TraceEventType.Information;
        /// <summary>
        /// Message to display
        /// </summary>
        protected System.String mMessage;
        /// <summary>
        /// Time of the event.
        /// </summary>
        protected System.DateTime mEventTime;

        /// <summary>
        ///  Gets or sets the TraceData
        /// </summary>
        /// <value>
        ///  The TraceData for the event.
        /// </value>
        public System.Diagnostics.TraceEventType TraceEventType
        {
            get { return mTraceEventType; }
            set { mTraceEventType = value; }
        }

        /// <summary>
        ///  Gets or sets the Message associated with the event
        /// </summary>
        /// <value>
        ///  The Message for the event.
        /// </value>
        public System.String Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                // Null is stored as an empty string, so handlers can read Message without a null
                // check.
                if (value == null)
                {
                    mMessage = String.Empty;
                }
                else
                {
                    mMessage = value;
                }
            }
        }

        /// <summary>
        ///  Gets or sets the EventTime
        /// </summary>
        /// <value>
        ///  The EventTime associated with the event.
        /// </value>
        public System.DateTime EventTime
        {
            get { return mEventTime; }
            set { mEventTime = value; }
        }

    }
}
