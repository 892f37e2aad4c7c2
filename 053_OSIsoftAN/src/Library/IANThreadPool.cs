using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Handler for executing tasks simultaneously.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal interface IANThreadPool<T> : IDisposable
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        bool IsRunning { get; }

        /// <summary>
        /// Gets the maximum number of threads this thread pool will spin up.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        /// <value>
        /// The item count.
        /// </value>
        int WorkItemCount { get;  }

        /// <summary>
        /// Starts running this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops running the thread pool.
        /// </summary>
        void Stop();

        /// <summary>
        /// Queues the work.
        /// </summary>
        /// <param name="workItems">The work items.</param>
        /// <exception cref="System.InvalidOperationException">The Threadpool must be running to queue work.</exception>
        void QueueWork(IEnumerable<T> workItems);

        /// <summary>
        /// Called when to update the concurrency.
        /// </summary>
        /// <param name="newMaxConcurrency">The new maximum concurrency.</param>
        void UpdateConcurrency(int newMaxConcurrency);
    }
}
