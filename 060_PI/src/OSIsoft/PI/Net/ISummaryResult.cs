using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines part of a summary.
    /// </summary>
    internal interface ISummaryResult : IDisposable
    {
        /// <summary>
        /// Gets the time range of a summary result at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="startTime">The start time (inclusive).</param>
        /// <param name="endTime">The end time (inclusive).</param>
        void GetTimeRangeAt(Int32 index, out Int64 startTime, out Int64 endTime);

        /// <summary>
        /// Determines whether the summary result is an error at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="statusCode">The error code, if it exists.</param>
        /// <returns>True if the summary is an error, false otherwise.</returns>
        Boolean IsErrorAt(Int32 index, out Int32 statusCode);

        /// <summary>
        /// Gets the summary result at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value of the summary.</param>
        /// <param name="percentGood">The percent valid of the summary.</param>
        /// <param name="time1">The timestamp of the summary.</param>
        /// <param name="time2">An optional timestamp in certain summary types.</param>
        void GetSummaryAt(Int32 index, out Double value, out Double percentGood, out Int64 time1, out Int64 time2);
    }
}
