using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a query that retrieves a collection of events from the PI Data Archive.
    /// </summary>
    /// <typeparam name="T">The type of event returned by the query.</typeparam>
    public interface IEventQuery<T>
    {
        /// <summary>
        /// Gets the earliest time included in the query.
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the latest time included in the query.
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Gets the number of events to search for.
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// Gets a value indicating how the query is searching for events.
        /// </summary>
        Int32 CallMode { get; }

        /// <summary>
        /// Gets the event factory associated with this query.
        /// </summary>
        IEventFactory<T> Factory { get; }

        /// <summary>
        /// Gets a value indicating whether the collection returned by this query has a possibly artificial event produced by a successful calculation.
        /// </summary>
        bool HasArtificialEvent { get; }

        /// <summary>
        /// Executes the query over the specified stream.
        /// </summary>
        /// <param name="stream">The stream to search.</param>
        /// <returns>The collection of events.</returns>
        IReadOnlyCollection<T> GetEvents(Stream stream);

        /// <summary>
        /// Executes the query with the specified expression.
        /// </summary>
        /// <param name="connection">The connection to use for executing the query.</param>
        /// <param name="expression">The expression to execute.</param>
        /// <returns>The collection of events.</returns>
        IReadOnlyCollection<T> GetEvents(ClientChannel connection, String expression);

        /// <summary>
        /// Asynchronously executes the query over the specified stream.
        /// </summary>
        /// <param name="stream">The stream to search.</param>
        /// <returns>A task that returns the collection of events.</returns>
        Task<IReadOnlyCollection<T>> GetEventsAsync(Stream stream);

        /// <summary>
        /// Asynchronously executes the query with the specified expression.
        /// </summary>
        /// <param name="connection">The connection to use for executing the query.</param>
        /// <param name="expression">The expression to execute.</param>
        /// <returns>A task that returns the collection of events.</returns>
        Task<IReadOnlyCollection<T>> GetEventsAsync(ClientChannel connection, String expression);
    }

    /// <summary>
    /// Read-only view over one query's results, indexed from zero to Count minus one. It is
    /// disposable, so the event pointers it hands out should be treated as valid only until it is
    /// disposed.
    /// </summary>
    internal interface IEventQueryResult : IDisposable
    {
        /// <summary>
        /// The number of events the result holds; valid indexes run from zero to one less than
        /// this.
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// Reads one event without throwing and reports failure through the returned status. The
        /// out values other than the status should be used only when that status shows success. The
        /// pointer refers to the event's raw data and is read according to valueType.
        /// </summary>
        PIStatus TryGetEventAt(Int32 index, out Int32 streamID, out IntPtr eventPointer, out PIValueType valueType, out EventUpdateType updateType);
    }
}
