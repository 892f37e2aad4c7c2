namespace OSIsoft.AF.Diagnostics
{
	using System;

	/// <summary>
	/// Represents the event information packaged for deliver to an event handler.
	/// </summary>
	internal sealed class AFETWArrivedEventArgs : EventArgs
    {
        private string _messageFormat;
        private object[] _properties;

        /// <summary>
        /// Constructor for an exception encountered while processing event tracing.
        /// </summary>
        internal AFETWArrivedEventArgs(Exception error)
        {
            // In the error case every other property keeps its default and Message is null, so
            // handlers should check Error first.
            this.Error = error;
        }

        /// <summary>
        /// Constructor for a valid event header and body from event tracing.
        /// </summary>
        internal AFETWArrivedEventArgs(AFETWTraceWatcher.EventHeader header, string messageFormat, object[] properties)
        {
            this.ProviderId = header.ProviderId;
            this.ProcessId = header.ProcessId;
            this.ThreadId = header.ThreadId;
            // The header time stamp is a Windows file time (100-nanosecond ticks since 1601 UTC),
            // converted to local time.
            this.Timestamp = DateTime.FromFileTime(header.TimeStamp);
            this.Level = header.EventDescriptor.Level;
            this._messageFormat = messageFormat;
            this._properties = properties;
        }

        /// <summary>
        /// Gets the identifier for the event trace provider.
        /// </summary>
        public Guid ProviderId { get; private set; }

        /// <summary>
        /// Indicates the exception object if there was problem collecting the event trace.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Gets the local time at which the event was recorded.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Gets the process identifier for the event.
        /// </summary>
        public uint ProcessId { get; private set; }

        /// <summary>
        /// Gets the thread identifier for the event.
        /// </summary>
        public uint ThreadId { get; private set; }

        /// <summary>
        /// The level of event being delivered (e.g. error, verbose, etc.)
        /// </summary>
        public byte Level { get; private set; }

        /// <summary>
        /// Gets the formatted message associated with the event.
        /// </summary>
        public string Message
        {
            get
            {
                // With no values, the format is returned unchanged, so braces in it are not
                // treated as placeholders.
                if (object.ReferenceEquals(_properties, null))
                {
                    return _messageFormat;
                }
                else
                {
                    // The format string is applied each time Message is read, not once at
                    // construction; a format that doesn't match the values throws FormatException
                    // here.
                    return String.Format(_messageFormat, _properties);
                }
            }
        }
    }
}
