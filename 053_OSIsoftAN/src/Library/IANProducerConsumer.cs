using System;
using System.Collections.Generic;
using System.Threading;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// This defines a producer-consumer queue
    /// </summary>
    internal interface IANProducerConsumer<T> : IDisposable
    {
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        /// <value>
        /// The item count.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is completed; otherwise, <c>false</c>.
        /// </value>
        bool IsCompleted { get; }

        /// <summary>
        /// Gets a value indicating whether adding new items complete for this instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if adding new items has been completed; otherwise, <c>false</c>.
        /// </value>
        bool IsAddingCompleted { get; }

        /// <summary>
        /// Add the item to the collection.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <exception cref="ObjectDisposedException">Thrown if the underlying collection has been disposed.</exception>
        void Add(IEnumerable<T> items);

        /// <summary>
        /// Attempts to take an item if its not empty.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if the underlying collection has been disposed.</exception>
        /// <param name="item">The item.</param>
        /// <param name="waitTime">Time to block.</param>
        /// <param name="token">The cancellation token to cancel this operation.</param>
        /// <returns>A value indicating if the take operation succeeded.</returns>
        bool TryTake(out T item, TimeSpan waitTime, CancellationToken token);

        /// <summary>
        /// Notify the queue that we've completed adding all values, and it should not block on future takes
        /// </summary>
        void CompleteAdding();
    }
}
