using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Contract for a polling status source; events and listener callbacks are posted to a
    /// synchronization context, so handlers may run on another thread.
    /// </summary>
    interface IANServiceStatus : IDisposable
    {
        event EventHandler<ANServiceConnectionStatusUpdatedEventArgs> ServiceConnectionStatusUpdated;
        event EventHandler ServiceStatusChanged;

        ANCalculationEngineStatisticsDataContract Statistics { get; }
        ANAnalysisServiceLoadData ServerLoad { get; }
        IDictionary<string, ANServiceStatusDataContract> ServerStatusByHostName { get; }
        ANServiceConnectionInfo ServiceConnnectionStatus { get; }
        ANServiceVersion? ServiceVersion { get; }
        Uri ServiceUri { get; }

        void AddWeakAnalysisStateChangedListener(IANAnalysisStateChangeListener listener);
        void RemoveAllAnalysisStateListeners();

        /// <summary>
        /// The returned task finishes once the poll has run; the events it raises are posted and
        /// may not have run yet.
        /// </summary>
        Task RequestUpdate(CancellationToken cancelToken);
    }

    /// <summary>
    /// Object for polling the AnalysisService WCF service to gather information about its state.
    /// </summary>
    /// <remarks>On certain events the AnalysisService may take an extremely long time to return a response to a query for analysis state.  ANServiceClientGroup should
    /// retain a reference to its ANServiceStatus in order to ensure that a separate instance is not created on every subsequent call, since a given AnalysisService instance
    /// only has a fixed number of threads and in situations like this it should not be overwhelmed by being allocated more worker threads than it has available.</remarks>
    sealed class ANServiceStatus : IANServiceStatus
    {
        #region SPI
        /// <summary>
        /// Provides AN Service status by polling
        /// </summary>
        /// <param name="clientToManagerWCFClient">WCF client to poll AN Analysis Service.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="clientToManagerWCFClient"/> is null.</exception>
        public ANServiceStatus(IANWCFClientToManager clientToManagerWCFClient) : this(clientToManagerWCFClient, ANSystemClock.Instance, new ANThreadingTimer())
        {
        }
        #endregion

        #region Test-Only SPI

        /// <summary>
        /// Test-only constructor for constructing an instance of ANServiceStatus
        /// </summary>
        /// <param name="clientToManagerWCFClient">WCF client to poll AN Analysis Service.</param>
        /// <param name="clock">Clock to test functions that use timing.</param>
        /// <param name="timer">Timer to test the interval between polling for status changes.</param>
        /// <param name="callbackSyncContext">The synchronization context to which to marshal event callbacks.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="clientToManagerWCFClient"/> or <paramref name="timer"/> is null.</exception>
        internal ANServiceStatus(IANWCFClientToManager clientToManagerWCFClient, IANClock clock, IANTimer timer, SynchronizationContext callbackSyncContext = null)
        {
            // Checks run before any field is set, so a throwing constructor never wires the
            // timer's Tick handler.
            if (clientToManagerWCFClient == null)
            {
                throw new ArgumentNullException("clientToManagerWCFClient");
            }

            if (timer == null)
            {
                throw new ArgumentNullException("timer");
            }

            if (clock == null)
            {
                throw new ArgumentNullException("clock");
            }

            _waitTime = MinimumWaitTime;
            // Explicit context first, then the caller's, else a default context that posts to the
            // thread pool, so posting never hits a null context.
            _callbackSyncContext = callbackSyncContext ?? SynchronizationContext.Current ?? new SynchronizationContext();
            _client = clientToManagerWCFClient;
            _clock = clock;
            _updateTimer = timer;

            // Tick must be subscribed before Change below, or the first immediate tick could fire
            // with no handler.
            _updateTimer.Tick += QueryTimerElapsed;

            // Due time zero with an infinite period gives one immediate poll; each poll re-arms
            // the timer itself, so polls never overlap from the timer.
            _updateTimer.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(-1));
        }
        #endregion

        /// <summary>
        /// Event that fires when this object detects a change to the Analysis Service's connection status.
        /// </summary>
        /// <remarks>The event handler attached to this event may be invoked on a background thread.</remarks>
        public event EventHandler<ANServiceConnectionStatusUpdatedEventArgs> ServiceConnectionStatusUpdated;

        /// <summary>
        /// Event that fires when this object detects a change to the Analysis Service's status.
        /// </summary>
        /// <remarks>The event handler attached to this event may be invoked on a background thread.</remarks>
        public event EventHandler ServiceStatusChanged;

        /// <summary>
        /// Retrieves a dictionary of AN Service statuses, keyed on the host the status came from.
        /// </summary>
        public IDictionary<string, ANServiceStatusDataContract> ServerStatusByHostName
        {
            // Returns the live dictionary reference; each successful status poll swaps in a new
            // dictionary rather than editing this one.
            get { return _hostNameToStatus; }
        }

        /// <summary>
        /// Retrieves the current load for the analysis service
        /// </summary>
        public ANAnalysisServiceLoadData ServerLoad
        {
            get { return _load; }
        }

        /// <summary>
        /// Retrieves the currently observed statistics for the service.
        /// </summary>
        public ANCalculationEngineStatisticsDataContract Statistics
        {
            get { return _statistics; }
        }

        /// <summary>
        /// Retrieves the current connection status between this object and its target AnalysisService.
        /// </summary>
        /// <remarks>This object does its best to estimate connectivity with AnalysisService, however there is no way to determine its state until it is attempted to be used.</remarks>
        public ANServiceConnectionInfo ServiceConnnectionStatus
        {
            get { return _currentConnectionStatus; }
        }

        /// <summary>
        /// Retireves the version of the Analysis Service as it wants to be.
        /// </summary>
        /// <remarks>If the Analysis Service has never been successfully contacted, this returns null.</remarks>
        public ANServiceVersion? ServiceVersion { get; private set; }

        /// <summary>
        /// Retrieves the URI to the Analysis Service.
        /// </summary>
        public Uri ServiceUri
        {
            get { return _client.ServiceUri; }
        }

        /// <summary>
        /// Only a weak reference is held, so registering does not keep the listener alive; dead
        /// entries are pruned on the next poll.
        /// </summary>
        public void AddWeakAnalysisStateChangedListener(IANAnalysisStateChangeListener listener)
        {
            lock (_analysisListeners)
            {
                _analysisListeners.Add(new WeakReference(listener));
            }
        }

        public void RemoveAllAnalysisStateListeners()
        {
            lock (_analysisListeners)
            {
                _analysisListeners.Clear();
            }
        }

        /// <summary>
        /// Asynchronously determines if there has been a status change since the last time an update was done, and if so raises the StateChanged event.
        /// </summary>
        /// <param name="cancelToken">Token to allow cancellation of the update.</param>
        /// <returns>A Task that represents the asynchronous operation.</returns>
        public Task RequestUpdate(CancellationToken cancelToken)
        {
            // Use TPL to marshal an update onto a background thread.
            return Task.Run(() => QueryForUpdates(cancelToken));
        }

        /// <summary>
        /// Unhooks Tick before disposing the timer so a late tick cannot start a new poll; a poll
        /// already running sees _disposed only at its start.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _updateTimer.Tick -= QueryTimerElapsed;
                DisposeIfSupported(_updateTimer);
            }
        }

        static void DisposeIfSupported(object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null) disposable.Dispose();
        }

        /// <summary>
        /// Counts subscribers on a snapshot of the delegate; zero for null means no subscribers.
        /// </summary>
        static int GetSignupCount(Delegate del)
        {
            return del == null ? 0 : del.GetInvocationList().Length;
        }

        /// <summary>
        /// Determines if a weak reference being stored is no longer valid.
        /// </summary>
        /// <param name="weakReference">Reference to check for dead state.</param>
        /// <returns>True if the weakReference is no longer valid, false otherwise.</returns>
        static bool IsInvalidListenerReference(WeakReference weakReference)
        {
            // A listener is dropped both when collected and when it reports itself not alive.
            IANAnalysisStateChangeListener listener = weakReference.Target as IANAnalysisStateChangeListener;
            return listener == null || !listener.IsAlive;
        }

        #region Private Methods
        private void QueryTimerElapsed(object sender, TimerEventArgs e)
        {
            QueryForUpdates();
        }

        private void QueryForUpdates(CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                // Cancelled or disposed polls return here without re-arming the timer, which ends
                // timer-driven polling.
                if (_disposed || cancelToken.IsCancellationRequested) { return; }

                int stateSignupCount = GetSignupCount(ServiceConnectionStatusUpdated);      // Caching off the signup count at this point in time will allow us to provide a consistent view of information to the below methods.
                int statusSignupCount = GetSignupCount(ServiceStatusChanged);

                List<IANAnalysisStateChangeListener> analysisListeners;

                cancelToken.ThrowIfCancellationRequested();
                lock (_analysisListeners)
                {
                    // Pruning and copying happen under one lock so the copy cannot include an
                    // entry removed by a concurrent RemoveAll.
                    _analysisListeners.RemoveAll(IsInvalidListenerReference);

                    analysisListeners = GetCopyOfCurrentListenersUnsafe();
                }

                bool retry = true;
                // With no subscribers and no listeners, nothing is queried, but retry stays true
                // so the timer is still re-armed at the current wait time.
                if (statusSignupCount > 0 || stateSignupCount > 0 || analysisListeners.Count > 0)
                {
                    bool changeInServiceStatus = false;
                    bool changeInServiceDetails = false;
                    bool changeInAnalyses = false;

                    {
                        try
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            // The condition is always true inside this block; the service status
                            // call runs for any kind of subscriber.
                            if (statusSignupCount > 0 || stateSignupCount > 0 || analysisListeners.Count > 0) { changeInServiceStatus = CheckForServiceStatusChanges(); }

                            cancelToken.ThrowIfCancellationRequested();
                            // Load and statistics are only fetched when someone listens for
                            // ServiceStatusChanged.
                            if (statusSignupCount > 0) { changeInServiceDetails = CheckForServiceDetailChanges(); }

                            cancelToken.ThrowIfCancellationRequested();
                            if (analysisListeners.Count > 0) { changeInAnalyses = CheckForAnalysisStateChanges(analysisListeners); }
                        }
                        catch (InvalidOperationException)                   // Generated when the thread pool cannot queue another item for background work.
                        {
                            changeInServiceStatus = true;   // The AN Service has encountered too much work, we need to indicate that we are not connected.
                            retry = false;                  // queueing more work to the thread pool... not wise.
                        }
                        cancelToken.ThrowIfCancellationRequested();
                        // The wait time is adjusted before the status is built, so the next re-arm
                        // uses the new interval.
                        ANServiceConnectionStatus connectionState = UpdateWaitTime(retry, changeInServiceStatus, changeInServiceDetails, changeInAnalyses);

                        ANServiceConnectionInfo updatedStatus = new ANServiceConnectionInfo(connectionState, _clock.Now);
                        ANServiceConnectionStatusUpdatedEventArgs args = new ANServiceConnectionStatusUpdatedEventArgs(updatedStatus);

                        // Read before the field is replaced so the connected/disconnected
                        // transition can be detected below.
                        bool wasConnectedToService = this.ServiceConnnectionStatus.IsConnected;
                        _currentConnectionStatus = updatedStatus;   // Store the current status before starting the update
                        bool isConnectedToService = updatedStatus.IsConnected;

                        cancelToken.ThrowIfCancellationRequested();
                        // The connection event is posted on every poll, not only on change.
                        _callbackSyncContext.SafePost(() => ANEventHelper.Raise(ServiceConnectionStatusUpdated, this, args));

                        // Listeners are told only on a connected/disconnected flip, using the
                        // snapshot taken earlier in this poll.
                        if (wasConnectedToService != isConnectedToService)
                        {
                            _callbackSyncContext.SafePost(
                                () =>
                                {
                                    foreach (IANAnalysisStateChangeListener listener in analysisListeners)
                                    {
                                        listener.UpdateState(isConnectedToService);

                                        if (cancelToken.IsCancellationRequested) { break; }     // Allow cancellation to stop looping over analyses.
                                    }
                                }
                            );
                        }
                    }
                }

                try
                {
                    // If retry is false after a thread pool failure, the timer is not re-armed and
                    // polling stops until RequestUpdate is called.
                    if (retry) { _updateTimer.Change(_waitTime, System.Threading.Timeout.InfiniteTimeSpan); }
                }
                catch (ObjectDisposedException)
                {
                    // Having been disposed is a natural side effect of doing work once clients have lost interest in this object, or are no longer in exsitence.
                    // We needn't do anything in this case
                }
            }
            catch (OperationCanceledException)
            {
                /* eat cancellation */
            }
        }

        /// <summary>
        /// Any failed call marks Disconnected and grows the wait tenfold, 3s to 30s to 60s, capped
        /// at 60s. Any full success divides it by ten with a 3s floor, so 60s becomes 6s, then 3s.
        /// </summary>
        private ANServiceConnectionStatus UpdateWaitTime(bool retry, bool serviceStatusCallFailed, bool serviceDetailsCallFailed, bool analysesStateCallFailed)
        {
            bool analysesCallsSucceeded = !serviceStatusCallFailed && !analysesStateCallFailed && !serviceDetailsCallFailed;

            ANServiceConnectionStatus newStatus;
            if (analysesCallsSucceeded)
            {
                newStatus = ANServiceConnectionStatus.Connected;

                // Each successful call relaxes our wait times.
                _waitTime = TimeSpan.FromSeconds(Math.Max(_waitTime.TotalSeconds / 10, MinimumWaitTime.TotalSeconds));
            }
            else
            {
                newStatus = ANServiceConnectionStatus.Disconnected;

                // Each failed call decreases the aggressiveness of our calls ten-fold until we reach one call every 60 seconds.
                // This is necessary because an AN Service under heavy load will be unable to respond to the initial calls and will remain
                // unavailable until it gets sufficient relief.  The relief strategy is to make fewer calls for status to it and
                // make more calls for data (assuming its getting data because its connections are still alive).
                if (retry) { _waitTime = TimeSpan.FromSeconds(Math.Min(_waitTime.TotalSeconds * 10, MaximumWaitTime.TotalSeconds)); }
            }

            return newStatus;
        }

        /// <summary>
        /// Returns true, meaning failure, unless both load and statistics were fetched; one success
        /// still updates both fields, leaving the other null.
        /// </summary>
        private bool CheckForServiceDetailChanges()
        {
            ANAnalysisServiceLoadData serviceLoad = null;
            try
            {
                // We attempt to query service load, fail silently on any exceptions that would occur
                serviceLoad = _client.GetServiceLoad();
            }
            // Silently capture any exception, the below switch will pick that up and inform us that we can't get a status update
            catch (TimeoutException exception)
            {
                serviceLoad = null;
                // Timeouts can happen frequently when the server is under heavy load.
                ANTrace.TraceDetail(exception);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                serviceLoad = null;
                ANTrace.TraceDetail(exception);
            }

            // We attempt to query service statistics, fail silently on any exceptions that would occur
            ANCalculationEngineStatisticsDataContract statistics = null;
            try
            {
                statistics = _client.GetServiceStatistics();
            }
            catch (TimeoutException exception)
            {
                statistics = null;
                //Timeouts can happen frequently when the server is under heavy load.
                ANTrace.TraceDetail(exception);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                statistics = null;
                ANTrace.TraceDetail(exception);
            }

            // If either call succeeds, both fields are overwritten, so a failed one becomes null
            // until the next success.
            if (serviceLoad != null || statistics != null)
            {
                _load = serviceLoad;
                _statistics = statistics;

                _callbackSyncContext.SafePost(() => ANEventHelper.Raise(ServiceStatusChanged, this));
            }

            return serviceLoad == null || statistics == null;
        }

        /// <summary>
        /// Returns true, meaning failure, only when the status call threw. An empty or null-host
        /// reply still counts as success and yields an empty map.
        /// </summary>
        private bool CheckForServiceStatusChanges()
        {
            bool serviceConnectionStatusChanged = false;
            bool serviceVersionChanged = false;
            Dictionary<string, ANServiceStatusDataContract> statuses = null;
            ANServiceVersion? receivedServiceVersion = null;
            try
            {
                // We attempt to query status, fail silently on any exceptions that would occur
                ANServiceStatusDataContract statusUpdate = _client.GetServiceStatus();
                statuses = new Dictionary<string, ANServiceStatusDataContract>();
                if (statusUpdate != null && statusUpdate.HostName != null)
                {
                    statuses.Add(statusUpdate.HostName, statusUpdate);
                    receivedServiceVersion = statusUpdate.EffectiveServiceVersion;
                }
            }
            // Silently capture any exception, the below switch will pick that up and inform us that we can't get a status update
            catch (TimeoutException exception)
            {
                statuses = null;
                receivedServiceVersion = null;
                // Timeouts can happen frequently when the server is under heavy load.
                ANTrace.TraceDetail(exception);
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                statuses = null;
                receivedServiceVersion = null;
                ANTrace.TraceDetail(exception);
            }

            if (statuses != null)
            {
                _hostNameToStatus = statuses;
                serviceConnectionStatusChanged = true;
            }

            // On failure the version is reset to null, which counts as a change and raises
            // ServiceStatusChanged.
            if (receivedServiceVersion != ServiceVersion)
            {
                ServiceVersion = receivedServiceVersion;
                serviceVersionChanged = true;
            }

            if (serviceConnectionStatusChanged || serviceVersionChanged)
            {
                _callbackSyncContext.SafePost(() => ANEventHelper.Raise(ServiceStatusChanged, this));
            }

            return statuses == null;
        }

        /// <summary>
        /// Always returns false, so analysis state failures never mark the connection as
        /// disconnected.
        /// </summary>
        private bool CheckForAnalysisStateChanges(IEnumerable<IANAnalysisStateChangeListener> listeners)
        {
            foreach(var bulkGrouping in ANOperationHelper.ForBulk(listeners, (l) => l.BulkOperations))
            {
                IANBulkStatusQuery bulkQuery = bulkGrouping.BulkOperations;
            
                // Listeners are queried in chunks of at most AnalysisStateChunkSize per request.
                foreach(IList<IANAnalysisStateChangeListener> listenerChunk in bulkGrouping.BulkableItems.ChunkBy(AnalysisStateChunkSize))
                {
                    IList<bool> changedAnalyses;        // Retrieve which analyses have had state changes and therefore should invalidate their target's analysis state value.
                    try
                    {
                        changedAnalyses = bulkQuery.GetStatus(listenerChunk);
                    }
                    catch (Exception exception)
                    {
                        ANTrace.TraceDetail(exception);
                        // On any failure, all entries in the chunk are treated as unchanged, with
                        // one false per listener.
                        changedAnalyses = new bool[listenerChunk.Count];
                    }

                    // Request up-to-date state values for all analyses we are tracking to store as "similar to" values.
                    // This object only stores similar "Healthy" states, so we can skip the AnalysisService request 
                    // if this object knows that something already indicated we have transitioned to a "Healthy" state
                    // via another mechanism.
                    ANAnalysisStateRequestList requestList = bulkQuery.GetStateRequestList(listenerChunk);
                    ANAnalysisStates newAnalysisStates = CheckForStatusChangeFromAnalysisService(requestList);

                    if (newAnalysisStates != null)
                    {
                        // Convert the analysis state data contract list into a dictionary keyed off of the unique analysis identifier (its SDK ID).
                        var indexedStates = new Dictionary<Guid, ANAnalysisState>(newAnalysisStates.Count);
                        foreach (ANAnalysisState state in newAnalysisStates.Items)
                        {
                            // The indexer is used rather than Add, so a duplicate ID keeps the
                            // last state instead of throwing.
                            indexedStates[state.ID] = state;
                        }

                        for (int i = 0; i < listenerChunk.Count; i++)
                        {
                            ANAnalysisState latestState;
                            // The below will, and should, fail silently if the target of the IANAnalysisStateChangeListener has subsequently been disposed and destroyed.
                            if (indexedStates.TryGetValue(listenerChunk[i].ID, out latestState)) { changedAnalyses[i] |= listenerChunk[i].ObserveState(latestState); }
                        }
                    }

                    // If any of our states has changed, then marshal the completion of these actions back to an appropriate context
                    if (changedAnalyses.Any((i) => i))
                    {
                        // Track if the AnalysisService was contacted at all - if it was we need to indicate to our targets that the
                        // AnalysisService may have changed states and they need to update themselves (accordingly).
                        bool isConnectedToService = (newAnalysisStates != null);

                        // The closure captures this chunk's list and flags; each loop pass has its
                        // own variables, so chunks do not overwrite each other.
                        _callbackSyncContext.SafePost(
                            () =>
                            {
                                for (int i = 0; i < changedAnalyses.Count; i++)
                                {
                                    if (changedAnalyses[i]) { listenerChunk[i].UpdateState(isConnectedToService); }
                                }
                            });
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null on a timeout or communication failure; callers treat null as "service not
        /// reached".
        /// </summary>
        ANAnalysisStates CheckForStatusChangeFromAnalysisService(ANAnalysisStateRequestList stateRequestList)
        {
            try
            {
                return _client.GetStateForAnalyses(stateRequestList);
            }
            catch (TimeoutException exception)
            {
                //Timeouts can happen frequently when the server is under heavy load.
                ANTrace.TraceDetail(exception);
                return null;
            }
            catch (System.ServiceModel.CommunicationException exception)
            {
                ANTrace.TraceDetail(exception);
                return null;
            }
        }

        /// <summary>
        /// Retrieves a snapshot of the current listeners.
        /// </summary>
        /// <returns>Copy of the current set of listeners that are still alive, ignoring stale listeners.</returns>
        List<IANAnalysisStateChangeListener> GetCopyOfCurrentListenersUnsafe()
        {
            // This lambda cannot be called withou already owning the lock to _analysisListeners.
            return
                _analysisListeners
                    .Select((wr) => wr.Target as IANAnalysisStateChangeListener)
                    .Where((l) => l != null && l.IsAlive)
                    .ToList();
        }
        #endregion

        readonly List<WeakReference> _analysisListeners = new List<WeakReference>();

        #region Private Constant Data
        /// <summary>
        /// Provides a constant for the maximum number of analyses queried for state in a single request to the AnalysisService.
        /// </summary>
        private const int AnalysisStateChunkSize = 1000;
        #endregion
        #region Private Fields

        // Object to share calls and results with other objects.
        readonly IANWCFClientToManager _client;

        // Internal timer to check for AS state changes
        readonly IANTimer _updateTimer;

        // Other objects use this object to identify query status
        Dictionary<string, ANServiceStatusDataContract> _hostNameToStatus = new Dictionary<string, ANServiceStatusDataContract>();
        /// <summary>
        /// Starts as NoData rather than null, but the first load/statistics poll with one success
        /// can set it to null.
        /// </summary>
        ANCalculationEngineStatisticsDataContract _statistics = ANCalculationEngineStatisticsDataContract.NoData;
        /// <summary>
        /// Volatile so callers on other threads read the newest status object swapped in by the
        /// poll.
        /// </summary>
        volatile ANServiceConnectionInfo _currentConnectionStatus = (ANServiceConnectionInfo)ANServiceConnectionInfo.UnknownConnectionState;

        // Other objects use this object to identify the time between polls
        public static readonly TimeSpan MinimumWaitTime = TimeSpan.FromSeconds(3);
        public static readonly TimeSpan MaximumWaitTime = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Only the polling path writes this field, and it stays between MinimumWaitTime and
        /// MaximumWaitTime.
        /// </summary>
        TimeSpan _waitTime;

        // Allows us to do dependency injection to run unit tests
        readonly IANClock _clock;

        // Allows us to call host event handlers on their synchronization context (if it is available to us).
        SynchronizationContext _callbackSyncContext;

        // Set to true once Dispose has been called, disabling any further polling operations by this object.
        bool _disposed;
        /// <summary>
        /// Null until a load/statistics poll succeeds for at least one of the two calls.
        /// </summary>
        ANAnalysisServiceLoadData _load;
        #endregion
    }
}
