using System;
using System.Runtime.InteropServices;

namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// Enum of Retrieval Completion Types
    /// </summary>
    public enum RetrievalCompletionType
    {
        /// <summary>
        /// The two sides completed hapilly
        /// </summary>
        Completion_Success = 0,
        /// <summary>
        /// The data shreadded due to an error
        /// </summary>
        Completion_Error = 1,
        /// <summary>
        /// The viewer abort the retrieval, thus ending it.
        /// </summary>
        Completion_Abort = 2

    }

    /// <summary>
    /// Event Completion Args
    /// </summary>
    [ComVisible(true)]
    public struct DataRetrievedEventArgs
    {
        /// <summary>
        /// The number of events retrieved.
        /// </summary>
        public int numValues;
        /// <summary>
        /// The type of copmletion that desccribse how the retrieval ended.
        /// </summary>
        public RetrievalCompletionType comletionType;
    }


    /// <summary>
    /// Event handler for data retrieval complete.
    /// </summary>
    /// <param name="sender">Event Sender</param>
    /// <param name="e">Arguments describing the event are passed through the DataRetrievedEventArgs</param>
    [ComVisible(true)]
    public delegate void DataRetrievalCompleteHandler(object sender, DataRetrievedEventArgs e);
}
