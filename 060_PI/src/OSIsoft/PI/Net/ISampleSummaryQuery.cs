using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a query that retrieves the summary of events in a stream over a given time and interval.
    /// </summary>
    public interface ISampleSummaryQuery
    {
        /// <summary>
        /// Gets the times at which the summaries will be computed
        /// </summary>
        IReadOnlyList<DateTime> Times { get;  }

        /// <summary>
        /// Gets the times intervals length in seconds for which the summary will be computed for
        /// </summary>
        IReadOnlyList<Int32> Intervals { get; }

        /// <summary>
        /// Gets a flag indicating whether to compute the summary backwards
        /// </summary>
        Boolean ReverseOrder { get; }

        /// <summary>
        /// Gets a flag indicating which summaries to compute
        /// </summary>
        SummariesType Type { get; }

        /// <summary>
        /// Gets calculation basis for the stream
        /// </summary>
        CalculationBasis Calculation { get; }

        /// <summary>
        /// Executes the summary retrieval function over the specified stream.
        /// </summary>
        /// <param name="connection">The connection used to execute the query.</param>
        /// <param name="expression">The expression to execute.</param>
        /// <returns>the set of summaries</returns>
        IEnumerable<Summary> GetExpressionSummary(ClientChannel connection, String expression);

        /// <summary>
        /// Executes the summary retrieval filter function over the specified stream.
        /// </summary>
        /// <param name="stream">The stream to execute the function over.</param>
        /// <param name="filter">The filter to apply over the stream.</param>
        /// <returns>the set of summaries</returns>
        IEnumerable<Summary> GetFilteredSummary(Stream stream, String filter);

        /// <summary>
        /// Executes the summary retrieval filter function, with the filter specified as a parameter, over the stream.
        /// </summary>
        /// <param name="stream">The stream to execute the query over.</param>
        /// <param name="filter">The filter to apply over the stream.</param>
        /// <returns>A task returning the set of summaries.</returns>
        Task<IEnumerable<Summary>> GetFilteredSummaryAsync(Stream stream, String filter);

        /// <summary>
        /// Executes the summary retrieval function over the specified stream.
        /// </summary>
        /// <param name="connection">The connection used to execute the query.</param>
        /// <param name="expression">The expression to execute.</param>
        /// <param name="factory">The summary type to return.</param>
        IEnumerable<T> GetExpressionSummary<T>(ClientChannel connection, String expression, ISummaryResultFactory<T> factory);

        /// <summary>
        /// Executes the summary retrieval filter function over the specified stream.
        /// </summary>
        /// <param name="stream">The stream to execute the function over.</param>
        /// <param name="filter">The filter to apply over the stream.</param>
        /// <param name="factory">The summary type to return.</param>
        IEnumerable<T> GetFilteredSummary<T>(Stream stream, String filter, ISummaryResultFactory<T> factory);

        /// <summary>
        /// Executes the summary retrieval filter function, with the filter specified as a parameter, over the specified stream.
        /// </summary>
        /// <param name="stream">The stream to execute the query over.</param>
        /// <param name="filter">The filter to apply over the stream.</param>
        /// <param name="factory">The summary type to return asynchronously.</param>
        Task<IEnumerable<T>> GetFilteredSummaryAsync<T>(Stream stream, String filter, ISummaryResultFactory<T> factory);
    }
}
