/*
 * Polls the analysis manager over a WCF client and turns its answers into cached host status,
 * load, statistics and per-analysis state, which consumers read through the properties. The three
 * CheckFor overrides of ANServiceStatusBase do the polling. Each one catches timeouts and
 * communication faults, logs them at Debug, and reports failure through its Boolean return instead
 * of throwing. Every change notification is posted through CallbackSyncContext, so listener
 * updates run on that context rather than on the polling thread.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using OSIsoft.AN.WCF;
using OSIsoft.AN.Library;
using NLog;
using System.Threading;
using System.Linq;

namespace OSIsoft.AN.Service
{
    internal sealed class ANAnalysisServiceStatus
        : ANServiceStatusBase<ANAnalysisState>, IANAnalysisServiceStatus
    {
        /// <summary>
        /// The only channel to the manager; every poll below goes through it.
        /// </summary>
        private readonly IANWCFClientToManager _client;
        /// <summary>
        /// Replaced wholesale on each successful status poll rather than changed in place. It holds
        /// at most one entry, keyed by the answering host.
        /// </summary>
        private Dictionary<String, ANServiceStatusDataContract> _hostNameToStatus = new Dictionary<String, ANServiceStatusDataContract>();
        /// <summary>
        /// Stays NoData until a statistics request succeeds, then keeps its last good value when
        /// later requests fail.
        /// </summary>
        private ANCalculationEngineStatisticsDataContract _statistics = ANCalculationEngineStatisticsDataContract.NoData;
        /// <summary>
        /// Null until a load arrives, and set back to null when a load request fails while
        /// statistics succeed.
        /// </summary>
        private ANAnalysisServiceLoadData _load;

        public ANAnalysisServiceStatus(IANWCFClientToManager clientToManagerWCFClient)
            : this(clientToManagerWCFClient, ANSystemClock.Instance, new ANThreadingTimer())
        { }

        /// <summary>
        /// The null checks run after base(...) has already received clock and timer, so a null
        /// there reaches the base constructor before these ArgumentNullExceptions.
        /// </summary>
        internal ANAnalysisServiceStatus(IANWCFClientToManager clientToManagerWCFClient, IANClock clock, IANTimer timer, SynchronizationContext callbackSyncContext = null) 
            : base(clock, timer, callbackSyncContext)
        {
            if (clientToManagerWCFClient == null) { throw new ArgumentNullException(nameof(clientToManagerWCFClient)); }
            if (timer == null) { throw new ArgumentNullException(nameof(timer)); }
            if (clock == null) { throw new ArgumentNullException(nameof(clock)); }
            
            _client = clientToManagerWCFClient;
        }

        /// <summary>
        /// Returns the live dictionary reference; a reader keeps the old snapshot after the next
        /// successful poll swaps in a new one.
        /// </summary>
        public IDictionary<String, ANServiceStatusDataContract> ServerStatusByHostName
        {
            get
            {
                return _hostNameToStatus;
            }
        }

        public ANAnalysisServiceLoadData ServerLoad
        {
            get
            {
                return _load;
            }
        }

        public ANCalculationEngineStatisticsDataContract Statistics
        {
            get
            {
                return _statistics;
            }
        }

        /// <summary>
        /// Null until a status with a host name arrives, and reset to null when a poll fails or
        /// returns no host name.
        /// </summary>
        public ANServiceVersion? ServiceVersion
        {
            get;
            private set;
        }

        public Uri ServiceUri
        {
            get
            {
                return _client.ServiceUri;
            }
        }

        public void AddWeakAnalysisStateChangedListener(IANAnalysisStateChangeListener listener)
        {
            AddWeakStateChangedListener(listener);
        }

        public void RemoveAllAnalysisStateListeners()
        {
            RemoveAllStateListeners();
        }

        /// <summary>
        /// Load and statistics are fetched separately; if either arrives, load is replaced (a failed
        /// load is stored as null) and statistics keep their last value when their request fails.
        /// </summary>
        protected override Boolean CheckForServiceDetailChanges()
        {
            ANAnalysisServiceLoadData load = null;

            try
            {
                load = _client.GetServiceLoad();
            }
            catch (TimeoutException ex)
            {
                load = null;
                _Logger.Debug(ex);
            }
            catch (CommunicationException ex)
            {
                load = null;
                _Logger.Debug(ex);
            }

            ANCalculationEngineStatisticsDataContract stats = null;

            try
            {
                stats = _client.GetServiceStatistics();
            }
            catch (TimeoutException ex)
            {
                stats = null;
                _Logger.Debug(ex);
            }
            catch (CommunicationException ex)
            {
                stats = null;
                _Logger.Debug(ex);
            }

            // Example: load succeeds and statistics fail, so _load is updated, the old statistics
            // are kept, a change is raised and the method returns true. If both fail, nothing
            // changes and it also returns true.
            if (load != null || stats != null)
            {
                _load = load;
                if (stats != null)
                {
                    _statistics = stats;
                }

                CallbackSyncContext.SafePost(() =>
                {
                    RaiseServiceStatusChange();
                }
                );
            }

            // return true to indicate we were unsuccessful
            return (load == null || stats == null);
        }

        /// <summary>
        /// A successful call always replaces the host table and raises a change, even if the
        /// contents are the same. A null status or one without HostName yields an empty table and a
        /// null version. The method returns true only when the call threw.
        /// </summary>
        protected override Boolean CheckForServiceStatusChanges()
        {
            Dictionary<String, ANServiceStatusDataContract> serverStatusByHostName = null;
            ANServiceVersion? serviceVersion = null; ;

            try
            {
                var status = _client.GetServiceStatus();
                serverStatusByHostName = new Dictionary<String, ANServiceStatusDataContract>();


                if (status != null && status.HostName != null)
                {
                    serverStatusByHostName.Add(status.HostName, status);
                    serviceVersion = status.EffectiveServiceVersion;
                }
            }
            catch (TimeoutException ex)
            {
                serverStatusByHostName = null;
                serviceVersion = null;
                _Logger.Debug(ex);
            }
            catch (CommunicationException ex)
            {
                serverStatusByHostName = null;
                serviceVersion = null;
                _Logger.Debug(ex);
            }

            Boolean stateChanged = false;
            Boolean versionChanged = false;

            if (serverStatusByHostName != null)
            {
                _hostNameToStatus = serverStatusByHostName;
                stateChanged = true;
            }

            // Nullable comparison, so going from a version to null after a failed poll counts as a
            // change and also raises a notification.
            if (serviceVersion != ServiceVersion)
            {
                ServiceVersion = serviceVersion;
                versionChanged = true;
            }

            if (stateChanged || versionChanged)
            {
                CallbackSyncContext.SafePost(() =>
                {
                    RaiseServiceStatusChange();
                }
                );
            }

            // return true to indicate we were unsuccessful
            return (serverStatusByHostName == null);
        }

        /// <summary>
        /// Groups listeners by their BulkOperations object and handles each group in chunks. For
        /// each chunk, GetStatus supplies local change flags and a remote request supplies new
        /// states. The flags are OR-ed per listener, and the changed listeners get UpdateState
        /// posted. It always returns false.
        /// </summary>
        protected override Boolean CheckForObjectStateChanges(IEnumerable<IANObjectStateChangeListener<ANAnalysisState>> listeners)
        {
            // We go through here and group analyses by bulk operation. Do it once here and we can use the bulk-enabled versions elsewhere
            foreach (var groupedItems in ANOperationHelper.ForBulk<IANBulkStatusQuery, IANAnalysisStateChangeListener>(listeners.Cast<IANAnalysisStateChangeListener>(), l => l.BulkOperations))
            {
                var bulkOperations = groupedItems.BulkOperations;

                // Chunks hold at most 1000 listeners; for example, 2500 listeners become requests
                // of 1000, 1000 and 500.
                foreach (var listenerChunk in ANOperationHelper.ChunkBy<IANAnalysisStateChangeListener>(groupedItems.BulkableItems, 1000))
                {
                    IList<Boolean> changedAnalyses;
                    try
                    {
                        // Expected to return one flag per listener in chunk order, since index i
                        // is matched with listenerChunk[i] below.
                        changedAnalyses = bulkOperations.GetStatus(listenerChunk);
                    }
                    catch (Exception ex)
                    {
                        _Logger.Debug(ex);

                        // We cannot know if a state change occurred at all so we will just default to connected
                        changedAnalyses = new Boolean[listenerChunk.Count];
                    }
                        
                    // Built from the same chunk; a null response means the manager could not be
                    // reached for this chunk.
                    var stateRequestList = bulkOperations.GetStateRequestList(listenerChunk);
                    ANAnalysisStates response = CheckForStatusChangeFromAnalysisService(stateRequestList);

                    if (response != null)
                    {
                        // Indexes states by ID; if the response repeats an ID, the last state
                        // wins.
                        var statesById = new Dictionary<Guid, ANAnalysisState>(response.Count);
                        foreach (var state in response.Items)
                        {
                            statesById[state.ID] = state;
                        }
                        for (var i = 0; i < listenerChunk.Count; i++)
                        {
                            ANAnalysisState newState;
                            // Listeners whose ID is missing from the response keep only the flag
                            // from GetStatus.
                            if (statesById.TryGetValue(listenerChunk[i].ID, out newState))
                            {
                                // OR-ing keeps a true from GetStatus even when ObserveState sees
                                // no change.
                                changedAnalyses[i] |= listenerChunk[i].ObserveState(newState);
                            }
                        }
                    }

                    if (changedAnalyses.Any(i => i == true))
                    {
                        // False when the remote request failed, so listeners flagged only by
                        // GetStatus are updated as disconnected.
                        bool isConnectedToService = (response != null);

                        // changedAnalyses and listenerChunk are declared inside the loop, so each
                        // posted closure keeps its own chunk even after later iterations run.
                        CallbackSyncContext.SafePost(() =>
                        {
                            for (int i = 0; i < changedAnalyses.Count; i++)
                            {
                                if (changedAnalyses[i])
                                {
                                    listenerChunk[i].UpdateState(isConnectedToService);
                                }
                            }
                        }
                        );
                    }
                }
            }
            // This check never reports failure to the base class; connection loss is instead
            // passed to listeners through UpdateState.
            return false;
        }

        /// <summary>
        /// Turns timeouts and communication faults into a null result; any other exception
        /// propagates to the caller.
        /// </summary>
        private ANAnalysisStates CheckForStatusChangeFromAnalysisService(ANAnalysisStateRequestList stateRequestList)
        {
            try
            {
                return _client.GetStateForAnalyses(stateRequestList);
            }
            catch (TimeoutException ex)
            {
                _Logger.Debug(ex);
                return null;
            }
            catch (CommunicationException ex)
            {
                _Logger.Debug(ex);
                return null;
            }
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
