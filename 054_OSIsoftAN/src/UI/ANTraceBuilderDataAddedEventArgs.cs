using System;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// EventArgs for the event raised when ANTraceBuilder adds new data
    /// </summary>
    internal class ANTraceBuilderDataAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Are we waiting on a TraceDefinition to create a trace
        /// with the new data?
        /// </summary>
        public bool NeedToSetTraceDef { get; set; }
    }
}
