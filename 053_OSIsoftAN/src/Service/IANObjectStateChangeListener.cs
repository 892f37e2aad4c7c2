namespace OSIsoft.AN.Service
{
    using System;

    /// <summary>
    /// A listener that receives notifications on object state changes.
    /// </summary>
    /// <typeparam name="T">The type of the observed state.</typeparam>
    internal interface IANObjectStateChangeListener<T>
    {
        /// <summary>
        /// Gets a value indicating whether this listener is still alive.
        /// </summary>
        bool IsAlive { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this listener is suspended.
        /// </summary>
        bool IsSuspended { get; set; }

        /// <summary>
        /// Gets the id of the observed object.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Observes the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        bool ObserveState(T state);

        /// <summary>
        /// Updates the state.
        /// </summary>
        /// <param name="isConnectedToService">Whether the client is connected to the service.</param>
        void UpdateState(bool isConnectedToService);
    }
}
