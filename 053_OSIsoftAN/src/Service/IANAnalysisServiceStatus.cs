namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides status and access to an Analysis Engine service.
    /// </summary>
    internal interface IANAnalysisServiceStatus : IDisposable
    {
        /// <summary>
        /// Occurs when the ConnectionStatus property changes.
        /// </summary>
        event EventHandler<ANServiceConnectionStatusUpdatedEventArgs> ServiceConnectionStatusUpdated;

        /// <summary>
        /// Occurs when the status of the Analysis Engine service changes.
        /// </summary>
        event EventHandler ServiceStatusChanged;

        /// <summary>
        /// Gets the status of the service.
        /// </summary>
        /// <value>
        /// The status of the service.
        /// </value>
        ANCalculationEngineStatisticsDataContract Statistics { get; }

        /// <summary>
        /// Gets the service load data
        /// </summary>
        ANAnalysisServiceLoadData ServerLoad { get; }

        /// <summary>
        /// Gets the status by server names
        /// </summary>
        IDictionary<string, ANServiceStatusDataContract> ServerStatusByHostName { get; }

        /// <summary>
        /// Gets the service connection status.
        /// </summary>
        IANServiceConnectionInfo ServiceConnectionStatus { get; }

        /// <summary>
        /// Gets the version of the Analysis Engine Service.
        /// </summary>
        Nullable<ANServiceVersion> ServiceVersion { get; }

        /// <summary>
        /// The URL of the service.
        /// </summary>
        Uri ServiceUri { get; }

        /// <summary>
        /// Adds the specified listener to a list of listeners that receive notifications on analysis runtime state changes.
        /// </summary>
        /// <param name="listener">The listener.</param>
        /// <exception cref="System.ArgumentNullException">listener</exception>
        void AddWeakAnalysisStateChangedListener(
            IANAnalysisStateChangeListener listener);

        /// <summary>
        /// Removes all analysis state listeners.
        /// </summary>
        void RemoveAllAnalysisStateListeners();

        /// <summary>
        /// Requests an immediate update of the analysis state by making a connection to the service.
        /// The results of the query will be passed to state listeners.
        /// </summary>
        /// <param name="cancelToken">The cancel token.</param>
        Task RequestUpdate(CancellationToken cancelToken);

        /// <summary>
        /// Defers the notifications of updates to the object state until a state change notification is received, at which time
        /// the latest cached state will be delivered to registered listeners. This method is used to reduce client/server coupling.
        /// </summary>
        /// <param name="cancelToken">The cancel token.</param>
        void DeferObjectStateUpdates(CancellationToken cancelToken);
    }
}
