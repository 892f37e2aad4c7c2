namespace OSIsoft.AN.Service
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides status and access to a service whose objects have a state.
    /// </summary>
    /// <typeparam name="T">The type of the object state.</typeparam>
    internal interface IANServiceStatus<T> : IDisposable
        where T : class
    {
        /// <summary>
        /// Occurs when the ConnectionStatus property changes.
        /// </summary>
        event EventHandler<ANServiceConnectionStatusUpdatedEventArgs> ServiceConnectionStatusUpdated;

        /// <summary>
        /// Occurs when the status of the service changes.
        /// </summary>
        event EventHandler ServiceStatusChanged;

        /// <summary>
        /// Gets the service connection status.
        /// </summary>
        IANServiceConnectionInfo ServiceConnectionStatus { get; }

        /// <summary>
        /// Adds the specified listener to a list of listeners that receive notifications on state changes.
        /// </summary>
        /// <param name="listener">The listener.</param>
        void AddWeakStateChangedListener(IANObjectStateChangeListener<T> listener);

        /// <summary>
        /// Removes all state listeners.
        /// </summary>
        void RemoveAllStateListeners();

        /// <summary>
        /// Requests an immediate update of the state by making a connection to the service.
        /// </summary>
        /// <param name="cancelToken">The cancel token.</param>
        Task RequestUpdate(CancellationToken cancelToken);

        /// <summary>
        /// Defers the notifications of updates to the object state until a state change notification is received.
        /// </summary>
        /// <param name="cancelToken">The cancel token.</param>
        void DeferObjectStateUpdates(CancellationToken cancelToken);
    }
}
