using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a method for creating summary results.
    /// </summary>
    /// <typeparam name="T">The type of the data produced by the summary result factory.</typeparam>
    public interface ISummaryResultFactory<out T>
    {
        /// <summary>
        /// Creates a summary result when at the specified query range.
        /// </summary>
        /// <param name="streamID">The ID of the stream associated with the result.</param>
        /// <param name="startTime">The time of the summary.</param>
        /// <param name="endTime">The boundary of the summary.</param>
        /// <param name="value">The value of the summary.</param>
        /// <param name="minTime">The time the value of the summary was minimized in the range.</param>
        /// <param name="maxTime">The time the value of the summary was maximized in the range.</param>
        /// <param name="percentGood">A value between zero and one representing the percentage of valid events for the summary.</param>
        /// <returns>An object representing the summary result.</returns>
        T CreateRange(Int32 streamID, DateTime startTime, DateTime endTime, Double value, DateTime minTime, DateTime maxTime, Double percentGood);

        /// <summary>
        /// Creates a summary that is a maximum or a minimum value.
        /// </summary>
        /// <param name="streamID">The ID of the stream associated with the result.</param>
        /// <param name="type">The specific summary type.</param>
        /// <param name="startTime">The time of the summary.</param>
        /// <param name="endTime">The boundary of the summary.</param>
        /// <param name="value">The value of the summary.</param>
        /// <param name="timestamp">The time of the summary.</param>
        /// <param name="percentGood">A value between zero and one representing the percentage of valid events for the summary.</param>
        /// <returns>An object representing the summary result.</returns>
        T CreateMinOrMax(Int32 streamID, SummariesType type, DateTime startTime, DateTime endTime, Double value, DateTime timestamp, Double percentGood);

        /// <summary>
        /// Creates a summary result.
        /// </summary>
        /// <param name="streamID">The ID of the stream associated with the result.</param>
        /// <param name="type">The specific summary type.</param>
        /// <param name="startTime">The time of the summary.</param>
        /// <param name="endTime">The boundary of the summary.</param>
        /// <param name="value">The value of the summary.</param>
        /// <param name="percentGood">A value between zero and one representing the percentage of valid events for the summary.</param>
        /// <returns>An object representing the summary result.</returns>
        T CreateResult(Int32 streamID, SummariesType type, DateTime startTime, DateTime endTime, Double value, Double percentGood);

        /// <summary>
        /// Creates a summary result that has a PI Status error code.
        /// </summary>
        /// <param name="streamID">The ID of the stream associated with the result.</param>
        /// <param name="type">The summary type.</param>
        /// <param name="startTime">The time of the summary.</param>
        /// <param name="endTime">The boundary of the summary.</param>
        /// <param name="status">A PI Status code representing the error.</param>
        /// <param name="percentGood">A value between zero and one representing the percentage of valid events for the summary.</param>
        /// <returns>An object representing the summary result.</returns>
        T CreateError(Int32 streamID, SummariesType type, DateTime startTime, DateTime endTime, PIStatus status, Double percentGood);

        /// <summary>
        /// Creates a summary result that has a PI Status error code at the entire query level.
        /// </summary>
        /// <param name="streamID">The ID of the stream associated with the result.</param>
        /// <param name="status">A PI Status code representing the error.</param>
        /// <returns>An object representing the summary result.</returns>
        T CreateTagLevelError(Int32 streamID, PIStatus status);
    }
}
