using System;
using System.Collections.Generic;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// This class supports cache management for a user.
    /// </summary>
    public sealed class AFDataCache : IDisposable, IAFUnSubscribe, IAFDataProvider
    {
        #region Instance Data

        internal const int kminCacheEventsPerAttribute = 1;
        internal const int kdefaultmaxCacheEventsPerAttribute = 1024;
        internal const int kdefaultCacheEventsPerAttribute = 16;

        private System.TimeSpan _minCacheTimeSpan = DefaultMinTimeSpan;
        /// <summary>
        /// This static field is initialized before any instance exists, so the instance initializer
        /// above can use it even though it is declared later.
        /// </summary>
        private static readonly System.TimeSpan DefaultMinTimeSpan = new System.TimeSpan(0, 5, 0); // 5 minutes
        private int _minCacheEventsPerAttribute = kminCacheEventsPerAttribute;
        /// <summary>
        /// The public maximum is stored minus one: the default 1024 is kept as 1023. The getter
        /// adds one back. The sink receives the stored value and UpdateData passes the stored value
        /// plus one.
        /// </summary>
        private int _maxCacheEventsPerAttribute = kdefaultmaxCacheEventsPerAttribute - 1;
        private int _initCacheEventsPerAttribute = kdefaultCacheEventsPerAttribute;

        private readonly AFDataPipeContext _dataPipeContext;
        private readonly AFDataPipeCalculator _dataPipe;
        private readonly CacheManagerEventSink _cacheManagerEventSink;
        private readonly object _lock;
        private Dictionary<AFAttribute, AFDataCacheItem> _lookupTable;
        private List<AFData> _nonMonitoredList;
        private long _cachedEventCount;
        private AFDataPipeStatistics _lastDataPipeStatistics = AFDataPipeStatistics.Empty;
        private long _missHitCount;
        private long _cacheHitCount;
        private bool _disposed;

        private readonly AFCachedDataProvider _dataProvider;
        private TimeContainer _lastCompletedQuery;
        private class TimeContainer
        {
            public AFTime QueryTime;
            public AFTime QueryEventHorizon;
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Create an empty AF Data Cache.
        /// </summary>
        public AFDataCache() : this(0)
        { }

        /// <summary>
        /// Create an empty AF Data Cache.
        /// </summary>
        /// <param name="capacity">Initial number of attributes in the cache.</param>
        public AFDataCache(int capacity)
        {
            _lock = new object(); 

            // A zero or negative capacity uses the default dictionary size.
            if (capacity > 0)
            {
                _lookupTable = new Dictionary<AFAttribute, AFDataCacheItem>(capacity);
            }
            else
            {
                _lookupTable = new Dictionary<AFAttribute, AFDataCacheItem>();
            }

            // The cache defaults to fetching one event outside the horizon offset.
            _dataPipeContext = new AFDataPipeContext()
            {
                EventHorizonMode = AFEventHorizonMode.TimeOffsetWithOutsideEvent,
            };
            _dataPipe = new AFDataPipeCalculator(_dataPipeContext);
            _cacheManagerEventSink = new CacheManagerEventSink(this);
            // The sink must be attached before any signup, so that every event and error reaches
            // the cache.
            _dataPipe.SetEventSink(_cacheManagerEventSink);

            _nonMonitoredList = new List<AFData>();

            // set some default parameters
            _cacheManagerEventSink.MinEventsPerAttribute = _minCacheEventsPerAttribute;
            _cacheManagerEventSink.MaxEventsPerAttribute = _maxCacheEventsPerAttribute;

            var now = AFTime.Now;
            // Both times start at construction so the internal time properties have a value before
            // the first UpdateData.
            _lastCompletedQuery = new TimeContainer
            {
                QueryTime = now,
                QueryEventHorizon = now,
            };

            _dataProvider = new AFCachedDataProvider(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The minimum amount of time for the cache to maintain data,
        /// based on the latest event time.  This defaults to five minutes.
        /// </summary>
        public TimeSpan CacheTimeSpan
        {
            get { return _minCacheTimeSpan; }
            set { _minCacheTimeSpan = value; }
        }

        /// <summary>
        /// This is the minimum number of events to cache per attribute, inclusive.
        /// It should not be set lower than 1.  The default is 1.
        /// </summary>
        public int MinCacheEventsPerAttribute
        {
            get { return _minCacheEventsPerAttribute; }
            set
            {
                // Out-of-range values are ignored without error. The accepted range is 1 up to one
                // less than MaxCacheEventsPerAttribute, because the stored maximum is itself one
                // less. With a maximum of 1024 the stored value is 1023, so 1023 is accepted and
                // 1024 is not.
                if ((value >= kminCacheEventsPerAttribute) && (value < _maxCacheEventsPerAttribute + 1))
                {
                    _minCacheEventsPerAttribute = value;
                    _cacheManagerEventSink.MinEventsPerAttribute = _minCacheEventsPerAttribute;
                }
            }
        }

        /// <summary>
        /// This is the number of events to initially cache per attribute.
        /// It should not be set lower than 1. The default is 16.
        /// </summary>
        internal int InitialCacheEventsPerAttribute => _initCacheEventsPerAttribute;

        /// <summary>
        /// This is the maximum number of events to cache per attribute, inclusive.
        /// It should not be set lower than 2. The default is 1024.
        /// </summary>
        public Int32 MaxCacheEventsPerAttribute
        {
            get { return _maxCacheEventsPerAttribute + 1; }
            set
            {
                // Keeps MinCacheEventsPerAttribute strictly below MaxCacheEventsPerAttribute; a
                // value not above the minimum is ignored. With the default minimum of 1, the
                // smallest accepted maximum is 2.
                if (value > _minCacheEventsPerAttribute)
                {
                    // For example, setting 100 stores 99, and the sink sees 99 as its
                    // MaxEventsPerAttribute.
                    _maxCacheEventsPerAttribute = value - 1;
                    _cacheManagerEventSink.MaxEventsPerAttribute = _maxCacheEventsPerAttribute;
                }
            }
        }

        /// <summary>
        /// Used in conjuction with AFEventHorizonMode::TimeOffsetWithOutsideEvent, this is an offset that marks
        /// the point before an event that should be retrieved.
        /// This is normally set automatically by the cache, based on caching scenario, but it can be
        /// set by the user as well.
        /// </summary>
        public TimeSpan EventHorizonOffset
        {
            get { return _dataPipeContext.EventHorizonOffset; }
            set
            {
                lock (_lock)
                {
                    _dataPipeContext.EventHorizonOffset = value;
                }
            }
        }

        /// <summary>
        /// The type of event horizon for the outside event that is retrieved when Get Events is called.
        /// </summary>
        public AFEventHorizonMode EventHorizonMode
        {
            get { return _dataPipeContext.EventHorizonMode; }
            set
            {
                lock (_lock)
                {
                    _dataPipeContext.EventHorizonMode = value;
                }
            }
        }

        /// <summary>
        /// Returns the collection of signed-up attributes in the cache.
        /// </summary>
        public IEnumerable<AFAttribute> Attributes
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                lock (_lock)
                {
                    return new List<AFAttribute>(_lookupTable.Keys);
                }
            }
        }

        /// <summary>
        /// Indicates if suspended signups is enabled in the AF Data Cache
        /// Defaults to false
        /// </summary>
        public bool IsSuspendedSignupEnabled
        {
            get
            {
                return _dataPipeContext.IsSuspendedSignupEnabled;
            }
            set
            {
                lock (_lock)
                {
                    _dataPipeContext.IsSuspendedSignupEnabled = value;
                }
            }
        }

        /// <summary>
        /// Returns a copy of the DataPipe statistics for the execution times taken when ...
        /// 1. Add()          called from AFAttribute.SignupDataCache is run
        /// 2. Remove()       called from AFAttribute.RemoveSignupinRSDataCache or AFAttribute.CloseinRSDataCache runs
        /// 3. GetData()      called from AFAttribute.GetDataCache is run
        /// 4. UpdateData()   called from AFAttribute.UpdateDataCache is run
        /// An instance is returned with all zero values if no methods have been called or the DataPipeContext has recently been reset.
        /// </summary>
        public AFDataPipeStatistics DataPipeStatistics => _lastDataPipeStatistics;

        /// <summary>
        /// A list of all the PI servers tracked by the data pipe.
        /// </summary>
        public IList<PIServer> PIServers
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                lock (_lock)
                {
                    // _dataPipe can be set to null in Dispose(), so we should only read it once.
                    var dataPipe = _dataPipe;
                    // An empty list is returned when there is no data pipe.
                    return dataPipe == null ? new List<PIServer>() : dataPipe.PIServers;
                }
            }
        }

        /// <summary>
        /// Returns the total number of events cached.
        /// </summary>
        public long EventsCached
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return _cachedEventCount;
            }
        }

        /// <summary>
        /// Gets the total number of events that the data cache has processed since its creation.
        /// This is useful for tracking the amount of work involved in updating the data cache.
        /// </summary>
        public long EventsProcessed
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return _cacheManagerEventSink.TotalEventsProcessed;
            }
        }

        /// <summary>
        /// This is a statistic that shows the number of times when attempting to get data from
        /// the cache resulted in updating the cache from the PI System.
        /// The statistic reports the accumulated value.
        /// </summary>
        public long MissedHitCount
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return _missHitCount;
            }
        }

        /// <summary>
        /// This is a statistic that shows the number of times when attempting to get data from
        /// the cache was fully met by the cached data.
        /// The statistic reports the accumulated value.
        /// </summary>
        public long CacheHitCount
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return _cacheHitCount;
            }
        }
        #endregion

        #region Internal Properties

        internal AFTime DataEventHorizon
        {
            get { return Volatile.Read(ref _lastCompletedQuery).QueryEventHorizon; }
        }

        internal AFTime LastQueryTime
        {
            get { return Volatile.Read(ref _lastCompletedQuery).QueryTime; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the specified list of attributes to the data cache.  CacheTimeSpan, MinCacheEventsPerAttribute,
        /// and EventHorizonOffset should all be set before adding attributes.
        /// </summary>
        /// <param name="signupList">List of attributes to signup</param>
        /// <param name="updateOption">The new attributes' UpdateOption</param>
        /// <returns>Signup errors indexed by attribute</returns>
        public AFKeyedResults<AFAttribute, AFData> Add(IList<AFAttribute> signupList, AFDataCacheUpdateOption updateOption=AFDataCacheUpdateOption.DataPipe)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (signupList == null)
            {
                throw new ArgumentNullException(nameof(signupList));
            }

            try
            {
                lock (_lock)
                {
                    // Inside the lock, fix the signup configuration and take a query time before
                    // any signups are queued. Observers are muted until the finally block, which
                    // runs on every exit path, including exceptions.
                    _dataPipeContext.LockSignupConfiguration();
                    _dataPipeContext.UpdateQueryTime();

                    // stop passing events to the observer for the duration of this call.
                    _cacheManagerEventSink.SuppressObserver = true;

                    AFKeyedResults<AFAttribute, AFData> errors = new AFKeyedResults<AFAttribute, AFData>();

                    using (BeginOperation(DataPipeOperation.Add))
                    {
                        using (_cacheManagerEventSink.NewErrorsCollector(errors))
                        {
                            // Setup new cached data dictionary entries and mark all the attributes as
                            // Signups to be added to the data pipe upon next update call.
                            foreach (AFAttribute streamPath in signupList)
                            {
                                AFDataCacheItem cacheItem;
                                // An existing entry may be only an input to another output, with
                                // no signups. TryAddSignupWithMode then replaces its data with the
                                // requested mode. Otherwise the mode must match the current one.
                                if (_lookupTable.TryGetValue(streamPath, out cacheItem))
                                {
                                    // If it already exists, just increment the signup count
                                    // This can happen if you have two controls bound to the same attribute or if
                                    // initial signup occurs and then multiple extended attributes request the same input.
                                    Exception ex;
                                    if (cacheItem.TryAddSignupWithMode(this, updateOption, out ex))
                                    {
                                        errors.AddResult(streamPath, cacheItem.Data);
                                    }
                                    else
                                    {
                                        errors.AddError(streamPath, ex);
                                    }
                                }
                                else
                                {
                                    // Doesn't exist so create it and tell the data pipe to watch this attribute
                                    cacheItem = AFDataCacheItem.CreateSignup(this, streamPath, updateOption);

                                    if (updateOption == AFDataCacheUpdateOption.DataPipe)
                                    {
                                        var signupResult = _dataPipe.QueueAddSignup(streamPath, cacheItem);
                                        Exception signupError;
                                        if (signupResult.TryGetError(out signupError))
                                        {
                                            errors.AddError(streamPath, signupError);
                                            // A failed signup is not added to the lookup table, so
                                            // its new cache item is discarded.
                                            continue;
                                        }

                                        List<AFAttribute> subscribedInputsForNotCachableOutput;
                                        if (signupResult.TryGetSubscribedInputsForNotCachableOutput(out subscribedInputsForNotCachableOutput))
                                        {
                                            List<AFDataCacheItem> inputCacheItems = new List<AFDataCacheItem>(subscribedInputsForNotCachableOutput.Count);
                                            foreach (AFAttribute input in subscribedInputsForNotCachableOutput)
                                            {
                                                // Inputs of a non-cachable output are shared and
                                                // reference counted. New ones are only queued here
                                                // and are signed up by ProcessAddSignups below.
                                                AFDataCacheItem inputCacheItem = AddInput(input);
                                                inputCacheItems.Add(inputCacheItem);
                                            }

                                            cacheItem.SetSubscribedInputsForNonCachableOutput(this, inputCacheItems);
                                        }
                                    }
                                    else // AFDataCacheUpdateOption.Manual 
                                    {
                                        // Manually updated items are tracked here because the data
                                        // pipe does not trim them. UpdateData trims them instead.
                                        _nonMonitoredList.Add(cacheItem.Data);
                                    }

                                    _lookupTable.Add(streamPath, cacheItem);
                                    errors.AddResult(streamPath, cacheItem.Data);
                                }
                            }

                            if (updateOption == AFDataCacheUpdateOption.DataPipe)
                            {
                                long origEventsProcessed = _cacheManagerEventSink.TotalEventsProcessed;
                                // Processes every signup queued in the loop, including inputs
                                // added through AddInput.
                                _dataPipe.ProcessAddSignups(true);
                                long eventsProcessed = _cacheManagerEventSink.TotalEventsProcessed - origEventsProcessed;
                                // The count is the events the sink saw during this call only,
                                // narrowed to int.
                                _lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(Properties.NonTranslatable.DataPipeStats_AddSubscriptions, (int)eventsProcessed);
                            }
                            return errors;
                        }
                    }
                }
            }
            finally
            {
                // re-enable processing of events to the observer
                _cacheManagerEventSink.SuppressObserver = false;
            }
        }

        /// <summary>
        /// Removes the specified list of attributes from the data cache.  No communication is made to the PI
        /// system when attributes are removed.  All of the events which have been previously cached remain, 
        /// but are destined for garbage collection.
        /// </summary>
        /// <param name="removeList">List of attributes to remove</param>
        /// <returns>Signup errors indexed by Attribute</returns>
        public AFErrors<AFAttribute> Remove(IList<AFAttribute> removeList)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (removeList == null)
            {
                throw new ArgumentNullException(nameof(removeList));
            }

            lock (_lock)
            {
                using (BeginOperation(DataPipeOperation.Remove))
                {
                    // Collect execptions that occur during the remove process
                    using (_cacheManagerEventSink.NewErrorsCollector())
                    {
                        foreach (AFAttribute streamPath in removeList)
                        {
                            AFDataCacheItem cacheItem;
                            if (_lookupTable.TryGetValue(streamPath, out cacheItem))
                            {
                                // Read before RemoveSignup, because RemoveSignup can disable Data
                                // or swap in a new data pipe AFData when input references remain.
                                // Reading afterwards would give the mode of the replacement.
                                bool wasUpdatedByDataPipe = cacheItem.Data.IsUpdatedByDataPipe;
                                var cleanCount = cacheItem.RemoveSignup(this);
                                _cachedEventCount -= cleanCount;

                                // The entry is dropped only when it has neither signups nor input
                                // references. An attribute still used as an input stays, with
                                // fresh data pipe data.
                                if (!cacheItem.HasReferences)
                                {
                                    // Remove the references to inputs for non-cachable outputs
                                    List<AFDataCacheItem> inputCacheItems;
                                    if (cacheItem.TryGetSubscribedInputsForNotCachableOutput(out inputCacheItems))
                                    {
                                        foreach (AFDataCacheItem inputCacheItem in inputCacheItems)
                                        {
                                            RemoveInput(inputCacheItem);
                                        }
                                    }

                                    // Signoff the attribute with the Data Pipe. However if the data shapes hasn't had chance to resolve
                                    // This can error out with multiple errors, catch any that could occur during the operation.
                                    if (wasUpdatedByDataPipe)
                                    {
                                        try
                                        {
                                            _dataPipe.QueueRemoveSignup(streamPath, null);
                                        }
                                        catch (Exception ex)
                                        {
                                            _cacheManagerEventSink.AddError(streamPath, ex);
                                        }
                                    }
                                    else
                                    {
                                        _nonMonitoredList.Remove(cacheItem.Data);
                                    }

                                    // Remove it from working set and let GC collect the memory as needed
                                    _lookupTable.Remove(streamPath);
                                }
                            }
                            else
                            {
                                // Error since the attribute is not found
                                Exception ex = new System.InvalidOperationException(AFSupport.FormatString(
                                                                  OSIsoft.AF.Properties.Resources.ERR_OBJECT_NOTFOUND,
                                                                  AFIdentity.Attribute, streamPath.Name));

                                // An unknown attribute is recorded as an error instead of thrown,
                                // so the remaining attributes are still processed.
                                _cacheManagerEventSink.AddError(streamPath, ex);
                            }
                        }

                        var origEventsProcessed = _cacheManagerEventSink.TotalEventsProcessed;
                        // Runs the signoffs queued above, including those from RemoveInput. It
                        // runs even when nothing was queued.
                        _dataPipe.ProcessRemoveSignups();
                        var eventsProcessed = _cacheManagerEventSink.TotalEventsProcessed - origEventsProcessed;
                        _lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(Properties.NonTranslatable.DataPipeStats_RemoveSubscriptions, (int)eventsProcessed);
                        return _cacheManagerEventSink.ErrorsOrDefault;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up NetCachedData for this attribute and returns true if it is one of the attributes 
        /// currently being monitored by this New Stream Data Cache.
        /// </summary>
        /// <param name="attribute">The attribute to return the cache data for</param>
        /// <param name="dataObj">Returns the OSIsoft.AF.Data.AFData object when it is being monitored. Returns null if the attribute is not currently being monitored.</param>
        /// <returns>True if the attribute is in the cache and false otherwise.</returns>
        public bool TryGetItem(AFAttribute attribute, out AFData dataObj)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }

            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            lock (_lock)
            {
                AFDataCacheItem cacheItem;
                // This also finds entries that exist only as inputs, with no signups.
                if (_lookupTable.TryGetValue(attribute, out cacheItem))
                {
                    dataObj = cacheItem.Data;
                    return true;
                }
                else
                {
                    dataObj = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a list of all NetDataCachedData objects whose attribute references the PI Server
        /// argument in their source.
        /// </summary>
        public IList<AFAttribute> GetDataPipeItemsByPIServer(PIServer server)
        {
            if (server == null)
            {
                throw new ArgumentNullException(nameof(server));
            }

            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            lock (_lock)
            {
                List<AFAttribute> signups = new List<AFAttribute>();
                HashSet<AFAttribute> dependents = new HashSet<AFAttribute>();

                // Direct signups come first, then dependents. The set removes duplicates among
                // dependents only.
                using (_cacheManagerEventSink.NewStreamInfoCollector((stream, streamInfo, isDirect, relationship) =>
                {
                    if (isDirect)
                    {
                        signups.Add(stream);
                    }
                    else
                    {
                        AFAttribute dependentAttribute = streamInfo as AFAttribute;
                        if (dependentAttribute != null)
                        {
                            dependents.Add(dependentAttribute);
                        }
                    }
                }))
                {
                    _dataPipe.DumpStreams(server);
                }

                foreach (AFAttribute dependent in dependents)
                {
                    signups.Add(dependent);
                }

                return signups;
            }
        }

        /// <summary>
        /// Gets the item's cache update option - DataPipe or Manual
        /// Throws Exception if attribute has not been signed up
        /// </summary>
        /// <param name="attribute">The attribute to get the update option for</param>
        /// <returns>AFDataCacheUpdateOption.DataPipe or AFDataCacheUpdateOption.Manual</returns>
        public AFDataCacheUpdateOption GetItemUpdateOption(AFAttribute attribute)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }

            lock (_lock)
            {
                AFDataCacheItem cacheItem;
                // Unlike TryGetItem, an input-only entry is treated as not found.
                if (!_lookupTable.TryGetValue(attribute, out cacheItem) || !cacheItem.HasSignups)
                {
                    throw new KeyNotFoundException();
                }

                return cacheItem.Data.CacheUpdateOption;
            }
        }

        /// <summary>
        /// Gets mapping of (good) changes to the list of attributes whose outputs might have been affected
        /// </summary>
        /// <returns>
        /// This returns the list of attributes with signups whose outputs might have been affected by the change as defined by eliminating input attributes whose data pipe
        /// data shape has all known streams before or after the change. This returns a list for each good change passed in.
        /// </returns>
        public IEnumerable<KeyValuePair<AFChangeInfo, IEnumerable<AFAttribute>>> GetRelatedAttributes(IEnumerable<AFChangeInfo> changes)
        {
            lock (_lock)
            {
                return _dataPipe.GetRelatedAttributes(changes, AttributeHasSignup);
            }
        }

        internal IDictionary<Guid, IEnumerable<AFAttribute>> ReflectedGetReferencedItemToAttributes()
        {
            lock (_lock)
            {
                return _dataPipe.DumpReferenceLookup();
            }
        }

        /// <summary>
        /// Precondition: caller holds _lock; used by GetRelatedAttributes. Input-only entries count
        /// as having no signup.
        /// </summary>
        private bool AttributeHasSignup(AFAttribute attribute)
        {
            AFDataCacheItem cacheItem;
            return _lookupTable.TryGetValue(attribute, out cacheItem) && cacheItem.HasSignups; 
        }

        /// <summary>
        /// If an attribute is changed, a new PI system message is generated.  You should call
        /// ObservePendingChanges with this new message, so that the New Stream Cache Manager can act upon the new buffer.
        /// </summary>
        /// <param name="pendingChanges"></param>
        /// <returns>A data pipe change token representing the changes</returns>
        public AFDataPipeUpdateToken ObservePendingChanges(IEnumerable<AFChangeInfo> pendingChanges)
        {
            lock (_lock)
            {
                return _dataPipe.ObserveChanges(pendingChanges);
            }
        }

        /// <summary>
        /// This function should be called with a message returned from ObservePendingChanges,
        /// when syncrhonization with the data source has been completed.
        /// </summary>
        /// <param name="dataPipeChangeToken">A data pipe change token representing the applied changes</param>
        /// <returns>The data pipe elements that same to signup succesfully indexed by Attribute and the action that was taken.</returns>
        public AFKeyedResults<AFAttribute, AFDataPipeUpdateAction> ProcessAppliedChanges(AFDataPipeUpdateToken dataPipeChangeToken)
        {
            if (dataPipeChangeToken == null)
            {
                throw new ArgumentNullException(nameof(dataPipeChangeToken));
            }

            // An empty token returns null, not an empty result.
            if (dataPipeChangeToken.IsEmpty)
            {
                return null;
            }

            lock (_lock)
            {
                var result = new AFKeyedResults<AFAttribute, AFDataPipeUpdateAction>();
                using(BeginOperation(DataPipeOperation.Update))
                {
                    using (_cacheManagerEventSink.NewErrorsCollector(result))
                    {
                        List<AFAttribute> cacheAddFailures = null;
                        var updateResult = _dataPipe.ProcessUpdates(dataPipeChangeToken);

                        foreach (var updatedItem in updateResult.UpdatedItems)
                        {
                            result.AddResult(updatedItem.Stream, AFDataPipeUpdateAction.Updated);

                            // The metadata is the AFDataCacheItem that was passed to
                            // QueueAddSignup.
                            AFDataCacheItem cacheItem = (AFDataCacheItem)updatedItem.Metadata;

                            // remove references to no longer used inputs
                            List<AFDataCacheItem> inputCacheItemsToRemove;
                            // An output fed by inputs first releases its old input references.
                            // Inputs that reach zero are collected below, after the new references
                            // are added, so an input kept by the new set is not removed.
                            if (cacheItem.TryGetSubscribedInputsForNotCachableOutput(out inputCacheItemsToRemove))
                            {
                                foreach (AFDataCacheItem inputCacheItem in inputCacheItemsToRemove)
                                {
                                    inputCacheItem.RemoveInputReference();
                                }
                            }
                            else
                            {
                                // The output wasn't dependent on any inputs, so it can only be receiving updates through the data pipe
                                // and not via any input attributes.  That means the data pipe has to have cleared the cache when it
                                // cleared its own data.  I.e. when you get a cache miss, you are going to do the query with the full
                                // offset and anything that was received through updates stops updating the cache
                                var clearedCount = cacheItem.Data.ClearCache();
                                // An output without inputs gets updates only through the data
                                // pipe, so its cached events are cleared along with the pipe's
                                // data. The total count is reduced to match.
                                _cachedEventCount -= clearedCount;
                            }

                            // add references to new inputs
                            List<AFAttribute> subscribedInputsForPartialSuccess;
                            List<AFDataCacheItem> newInputCacheItems;
                            if (updatedItem.TryGetSubscribedInputsForPartialSuccess(out subscribedInputsForPartialSuccess))
                            {
                                newInputCacheItems = new List<AFDataCacheItem>(subscribedInputsForPartialSuccess.Count);
                                foreach (AFAttribute input in subscribedInputsForPartialSuccess)
                                {
                                    AFDataCacheItem inputCacheItem = AddInput(input);
                                    newInputCacheItems.Add(inputCacheItem);
                                }
                            }
                            else
                            {
                                newInputCacheItems = null;
                            }
                            // A null list makes the item cachable from updates again and switches
                            // its inputs back to Query.
                            cacheItem.SetSubscribedInputsForNonCachableOutput(this, newInputCacheItems);

                            // Only previously referenced inputs can have dropped to zero; adding
                            // new inputs only raises counts.
                            if (inputCacheItemsToRemove != null)
                            {
                                // only needs to check items we were referencing -- add of new items will not change reference count
                                foreach (AFDataCacheItem inputCacheItem in inputCacheItemsToRemove)
                                {
                                    if (!inputCacheItem.HasReferences)
                                    {
                                        LazyCollection.Get(ref cacheAddFailures).Add(inputCacheItem.Data.Attribute);
                                    }
                                }
                            }
                        }

                        foreach (var removedItem in updateResult.RemovedItemsWithErrors)
                        {
                            result.AddResult(removedItem.Stream, AFDataPipeUpdateAction.Removed);
                            result.AddError(removedItem.Stream, removedItem.Error);

                            AFDataCacheItem cacheItem = (AFDataCacheItem)removedItem.Metadata;
                            // A stream removed with an error leaves the lookup table, and its
                            // cached events are discarded and subtracted from the total.
                            _lookupTable.Remove(removedItem.Stream);

                            var clearedCount = cacheItem.Data.DisableCache();
                            _cachedEventCount -= clearedCount;
                        }

                        // schedule new inputs to be added
                        _dataPipe.ProcessAddSignups(true);

                        // New inputs were signed up just before this. Unreferenced inputs are
                        // removed only afterwards, in one batch.
                        if (!LazyCollection.IsNullOrEmpty(cacheAddFailures))
                        {
                            foreach (AFAttribute stream in cacheAddFailures)
                            {
                                _dataPipe.QueueRemoveSignup(stream, null);
                                _lookupTable.Remove(stream);
                            }
                            _dataPipe.ProcessRemoveSignups();
                        }

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Precondition: caller holds _lock and later calls ProcessAddSignups. A new input item
        /// always uses DataPipe mode and starts with one input reference.
        /// </summary>
        private AFDataCacheItem AddInput(AFAttribute attribute)
        {
            AFDataCacheItem cacheItem;
            if (_lookupTable.TryGetValue(attribute, out cacheItem))
            {
                cacheItem.AddInputReference();
            }
            else
            {
                cacheItem = AFDataCacheItem.CreateInput(this, attribute);
                _dataPipe.QueueAddSignup(attribute, cacheItem);
                _lookupTable.Add(attribute, cacheItem);
            }
            return cacheItem;
        }

        /// <summary>
        /// Precondition: caller holds _lock and later calls ProcessRemoveSignups. The entry is
        /// queued for signoff only when this was its last reference.
        /// </summary>
        private void RemoveInput(AFDataCacheItem inputCacheItem)
        {
            inputCacheItem.RemoveInputReference();
            if (!inputCacheItem.HasReferences)
            {
                _dataPipe.QueueRemoveSignup(inputCacheItem.Data.Attribute, null);
                _lookupTable.Remove(inputCacheItem.Data.Attribute);
            }
        }

        /// <summary>
        /// Writes initial data to the cache for an attribute.
        /// This function can be used to update the attribute's AFAttribute.UpdateOption
        /// from AFDataCacheUpdateOption.DataPipe to AFDataCacheUpdateOption.Manual.
        /// </summary>
        /// <param name="attribute">The attribute to write to the cache</param>
        /// <param name="initialValues"> The initial values to write to the cache</param>
        public void WriteToCache(AFAttribute attribute, IList<AFValue> initialValues)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }

            if (initialValues == null)
            {
                throw new ArgumentNullException(nameof(initialValues));
            }

            // An empty list returns before the lookup, so even an unknown attribute raises no
            // error.
            if (initialValues.Count < 1)
            {
                return;
            }

            AFDataCacheItem cacheItem;
            lock (_lock)
            {
                // The lookup and mode check are done under _lock, but the conversion and cache
                // write below run after the lock is released.
                if (!_lookupTable.TryGetValue(attribute, out cacheItem))
                {
                    throw new KeyNotFoundException();
                }

                if (cacheItem.Data.CacheUpdateOption == AFDataCacheUpdateOption.DataPipe)
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_CACHEUPDATE_OPTION_NOT_MANUAL);
                }
            }

            // Convert the type of AFValue as necessary
            List<AFValue> convertedValues = new List<AFValue>(initialValues.Count);

            bool isConstant = attribute.DataReference == null;
            AFTime lastTimestamp = AFTime.MinValue;
            for (int i = 0; i < initialValues.Count; i++)
            {
                // don't allow null items
                if (initialValues[i] != null)
                {
                    // ensure the values are in ascending order by timestamp

                    if (initialValues[i].Timestamp < lastTimestamp)
                    {
                        // Equal timestamps are allowed. Null entries are skipped and do not move
                        // lastTimestamp.
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_VALUES_NOT_IN_ASC_ORDER, initialValues[i].Timestamp, lastTimestamp, i), nameof(initialValues));
                    }

                    lastTimestamp = initialValues[i].Timestamp;

                    AFValue newValue = new AFValue(initialValues[i]);
                    newValue.Attribute = attribute;
                    try
                    {
                        AFValueConverter.UpdateTypeAndUom(newValue, attribute.Type, attribute.TypeQualifier, attribute.DefaultUOM);
                    }
                    catch (Exception ex)
                    {
                        // A conversion failure does not abort the write. The exception becomes the
                        // value and is marked bad.
                        newValue.Value = ex;
                        newValue.IsGood = false;
                    }

                    // For an attribute without a data reference, each later value replaces slot 0,
                    // so the last value is kept.
                    if (isConstant && convertedValues.Count > 0)
                    {
                        convertedValues[0] = newValue;
                    }
                    else
                    {
                        convertedValues.Add(newValue);
                    }
                }
            }

            // if no valid values, don't write anything to cache
            if (convertedValues.Count > 0)
            {
                // No matter what timestamps were supplied, AFDataCache uses a single value
                // for this case, stored at the DefaultTimestamp.
                if (isConstant)
                {
                    // A constant attribute keeps one value at DefaultTimestamp, whatever the input
                    // timestamps were.
                    convertedValues[0].Timestamp = attribute.DefaultTimestamp;
                }

                cacheItem.Data.InitializeCache(convertedValues);
            }
        }

        /// <summary>
        /// Write value to cache
        /// This function can be used to update the attribute's AFAttribute.UpdateOption
        /// from AFDataCacheUpdateOption.DataPipe to AFDataCacheUpdateOption.Manual.
        /// </summary>
        /// <param name="value">The value to write to the cache</param>
        /// <param name="updateOption">The update value option.</param>
        public void WriteToCache(AFValue value, AFUpdateOption updateOption)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.Attribute == null)
            {
                throw new ArgumentException(Properties.Resources.ERR_VALUE_ATTRIBUTE_NOT_DEFINED);
            }

            AFAttribute attribute = value.Attribute;

            AFDataCacheItem cacheItem;
            lock (_lock)
            {
                if (!_lookupTable.TryGetValue(attribute, out cacheItem))
                {
                    throw new KeyNotFoundException();
                }
                if (cacheItem.Data.CacheUpdateOption == AFDataCacheUpdateOption.DataPipe)
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_CACHEUPDATE_OPTION_NOT_MANUAL);
                }
            }

            AFValue normalizedValue = new AFValue(value);
            try
            {
                AFValueConverter.UpdateTypeAndUom(normalizedValue, attribute.Type, attribute.TypeQualifier, attribute.DefaultUOM);
            }
            catch (Exception ex)
            {
                normalizedValue.Value = ex;
                normalizedValue.IsGood = false;
            }

            // No matter what timestamps were supplied, AFDataCache uses a single value
            // for this case, stored at the DefaultTimestamp.
            if (attribute.DataReference == null)
            {
                // A constant attribute keeps a single value, so the write always replaces it,
                // whatever option was passed.
                normalizedValue.Timestamp = attribute.DefaultTimestamp;
                updateOption = AFUpdateOption.Replace;
            }

            cacheItem.Data.UpdateCache(normalizedValue, updateOption);
        }
        
        /// <summary>
        /// This function allows you to re-focus the cache on more recent data if you assume
        /// there will be no reversion to older data.  It causes the cache for the attribute to
        /// be trimmed back to the event at, or previous to, trimToTime, no matter what the
        /// cache parameters might dictate for caching "extra" events.
        /// </summary>
        /// <param name="attribute">AF attribute whose data to trim</param>
        /// <param name="trimToTime">Time to trim data to</param>
        public void TrimData(AFAttribute attribute, AFTime trimToTime)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }

            AFDataCacheItem cacheItem;
            lock (_lock)
            {
                if (!_lookupTable.TryGetValue(attribute, out cacheItem))
                {
                    throw new KeyNotFoundException();
                }
            }

            // The lookup is done under _lock, but the trim itself runs outside it.
            cacheItem.Data.TrimCacheToTime(trimToTime);
        }

        /// <summary>
        /// This function allows you to re-focus the cache on more recent data if you assume
        /// there will be no reversion to older data.  It causes the cache for the attribute to
        /// be trimmed back to the event at, or previous to, minTime, no matter what the
        /// cache parameters might dictate for caching "extra" events.
        /// It also allows you to trim to a given number of events before minTime.
        /// </summary>
        /// <param name="attribute">AF attribute whose data to trim</param>
        /// <param name="minTime">Minimum time to trim data to</param>
        /// <param name="eventsBeforeMinTime">Number of data values to keep prior to and including minTime</param>
        public void TrimData(AFAttribute attribute, AFTime minTime, Int32 eventsBeforeMinTime)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException(nameof(attribute));
            }
            if (eventsBeforeMinTime < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(eventsBeforeMinTime));
            }

            AFDataCacheItem cacheItem;
            lock (_lock)
            {
                if (!_lookupTable.TryGetValue(attribute, out cacheItem))
                {
                    throw new KeyNotFoundException();
                }
            }

            // Zero events before minTime is allowed; only negative counts are rejected.
            cacheItem.Data.TrimCacheToCountFromTime(minTime, eventsBeforeMinTime);
        }

        /// <summary>
        /// Calls Update on the Cache Manager.  Requests are made to the PI system for attributes
        /// whose cached values have reached the event horizon.
        /// </summary>
        /// <returns>Errors that occurred while updating attributes with the UpdateOption of AFCacheUpdateOption.DataPipe</returns>
        public AFErrors<AFAttribute> UpdateData()
        {
            // With no minTime given, the current time is used, so the trim floor is now less
            // CacheTimeSpan.
            var now = AFTime.Now;
            bool hasMoreEvents;
            return UpdateData(now, out hasMoreEvents);
        }

        /// <summary>
        /// Updates the data in the cache like the Update() method above,
        /// but sets the minimum time to get when interpolating cached data.
        /// </summary>
        /// <param name="minTime">The time limit for history once outlying events have been read into the cache</param>
        /// <returns>Errors that occurred while updating attributes with the UpdateOption of AFCacheUpdateOption.DataPipe</returns>
        public AFErrors<AFAttribute> UpdateData(AFTime minTime)
        {
            bool hasMoreEvents;
            return UpdateData(minTime, out hasMoreEvents);
        }

        /// <summary>
        /// Updates the data in the cache like the Update() method above,
        /// but also indicates if any of the resulting queries hit a limit
        /// before getting all the events.
        /// </summary>
        /// <param name="hasMoreEvents">Returns true if any attribute hit a limit of how many events to return before getting all the events.</param>
        /// <returns>Errors that occurred while updating attributes with the UpdateOption of AFCacheUpdateOption.DataPipe</returns>
        public AFErrors<AFAttribute> UpdateData(out bool hasMoreEvents)
        {
            var now = AFTime.Now;
            return UpdateData(now, out hasMoreEvents);
        }

        /// <summary>
        /// Updates the data in the cache like the Update() method above,
        /// but also sets the minimum time to get when interpolating cached data and indicates
        /// if any of the resulting queries hit a limit before getting all the events.
        /// </summary>
        /// <param name="minTime">The time limit for history once outlying events have been read into the cache</param>
        /// <param name="hasMoreEvents">Returns true if any attribute hit a limit of how many events to return before getting all the events.</param>
        /// <returns>Errors that occurred while updating attributes with the UpdateOption of AFCacheUpdateOption.DataPipe</returns>
        public AFErrors<AFAttribute> UpdateData(AFTime minTime, out bool hasMoreEvents)
        {
            hasMoreEvents = false;
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            AFErrors<AFAttribute> allErrors;
            lock (_lock)
            {
                _dataPipeContext.UpdateQueryTime();
                // The trim floor is minTime less CacheTimeSpan, clamped rather than overflowing.
                // At 12:00 with the default five minutes it is 11:55.
                AFTime clampedMinTime = minTime.SubtractWithClamping(_minCacheTimeSpan);

                // collect errors during this operation
                using (BeginOperation(DataPipeOperation.GetData))
                using (_cacheManagerEventSink.NewErrorsCollector())
                {
                    // The sink trims data pipe items against this floor while GetEvents delivers
                    // events.
                    _cacheManagerEventSink.MinTime = clampedMinTime;
                    long origEventsProcessed = _cacheManagerEventSink.TotalEventsProcessed;
                    _dataPipe.GetEvents(out hasMoreEvents);
                    var eventsProcessed = _cacheManagerEventSink.TotalEventsProcessed - origEventsProcessed;
                    _lastDataPipeStatistics = _dataPipeContext.ResetDataPipeStatistics(Properties.NonTranslatable.DataPipeStats_GetEvents, (int)eventsProcessed);

                    // This is the public maximum, stored value plus one. Manually written items
                    // are trimmed against it, while data pipe items are bounded in the sink by the
                    // stored value.
                    int maxEvents = _maxCacheEventsPerAttribute + 1;
                    foreach (AFData nonMonitored in _nonMonitoredList)
                    {
                        nonMonitored.TrimCache(clampedMinTime, _minCacheEventsPerAttribute, maxEvents);
                    }

                    allErrors = _cacheManagerEventSink.ErrorsOrDefault;
                }

                TimeContainer nextQuery = new TimeContainer
                {
                    QueryTime = _dataPipeContext.GetQueryTime(),
                    QueryEventHorizon = _dataPipeContext.GetQueryEventHorizon(),
                };
                // A new TimeContainer is published in one volatile write after GetEvents
                // completes. DataEventHorizon and LastQueryTime can then read a matching time and
                // horizon pair without taking _lock.
                Volatile.Write(ref _lastCompletedQuery, nextQuery);
            }

            return allErrors;
        }

        /// <summary>
        /// Resets the counters of CacheHitCount, MissedHitCount, and EventsProcessed
        /// </summary>
        public void ResetCounters()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            lock (_lock)
            {
                // Atomic exchanges, since the Increment methods update these counters without
                // holding _lock.
                Interlocked.Exchange(ref _cacheHitCount, 0);
                Interlocked.Exchange(ref _missHitCount, 0);
                _cacheManagerEventSink.ClearEventsProcessed();
            }
        }

        /// <summary>
        /// Subscribes an observer to the event stream for the AF data cache. It is recommended
        /// that only one IObserver is subscribed to an AF data cache at a time. Multiple
        /// subscriptions leads to the event stream for an attribute being potentially duplicated
        /// between observers for that attribute, which is not the intended usage of the AF data cache.
        /// </summary>
        /// <param name="observer">The IObserver to subscribe to the event stream for the AF data cache.</param>
        public IDisposable Subscribe(IObserver<AFDataPipeEvent> observer)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            lock (_lock)
            {
                return _cacheManagerEventSink.Subscribe(observer);
            }
        }

        void IAFUnSubscribe.Unsubscribe(IObserver<AFDataPipeEvent> observer)
        {
            // After disposal, unsubscribing does nothing instead of throwing.
            if (_disposed)
            {
                return;
            }

            lock (_lock)
            {
                _cacheManagerEventSink.Unsubscribe(observer);
            }
        }
        #endregion

        bool IAFDataProvider.TryGetItem(AFAttribute key, out AFData cachedData)
        {
            return TryGetItem(key, out cachedData);
        }

        #region Disposable Members

        /// <summary>
        /// Implements IDisposable. AFDataCache is immutable after this point.
        /// </summary>
        public void Dispose()
        {
            // Dispose runs under _lock, so it cannot interleave with an operation that holds the
            // lock.
            lock (_lock)
            {
                Dispose(true);
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AFDataCache()
        {
            // Finalization only sets the disposed flag; managed members are left untouched because
            // they may already have been finalized.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dataPipe.Dispose();
                    _cacheManagerEventSink.RemoveAllObservers();
                    _cacheManagerEventSink.Dispose();
                    _lookupTable = null;
                    _nonMonitoredList = null;
                }
                _disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// These use Interlocked so callers need not hold _lock.
        /// </summary>
        internal void IncrementMissHitCount()
        {
            Interlocked.Increment(ref _missHitCount);
        }

        internal void IncrementCacheHitCount()
        {
            Interlocked.Increment(ref _cacheHitCount);
        }

        internal void IncrementCacheCount(int changeCount)
        {
            Interlocked.Add(ref _cachedEventCount, changeCount);
        }

        private AFDataProvider DataProvider
        {
            get { return _dataProvider; }
        }

        AFDataCacheOperationScope BeginOperation(DataPipeOperation operation)
        {
            // Operations do not nest. Disposing any scope sets the operation back to None, so an
            // inner scope would end the outer one.
            _dataPipeContext.CurrentOperation = operation;
            _dataPipe.OnOperationChanged();
            return new AFDataCacheOperationScope(this);
        }

        void EndOperation()
        {
            _dataPipeContext.CurrentOperation = DataPipeOperation.None;
            _dataPipe.OnOperationChanged();
        }

        /// <summary>
        /// Disposing this scope returns the data pipe to no current operation.
        /// </summary>
        private struct AFDataCacheOperationScope : IDisposable
        {
            private readonly AFDataCache _dataCache;
            public AFDataCacheOperationScope(AFDataCache dataCache)
            {
                _dataCache = dataCache;
            }

            void IDisposable.Dispose()
            {
                _dataCache.EndOperation();
            }
        }

        /// <summary>
        /// Holds one attribute's AFData with two counts: direct signups and references as an input
        /// to non-cachable outputs. The entry is needed while either count is above zero.
        /// </summary>
        private sealed class AFDataCacheItem
        {
            public AFData Data { get; private set; }
            
            private int _signupCount;
            private int _inputReferenceCount;
            private List<AFDataCacheItem> _subscribedInputsForNotCachableOutput;
            public bool IsCachableFromUpdates
            {
                // Only an item with no subscribed input list takes its cache from data pipe
                // updates.
                get { return _subscribedInputsForNotCachableOutput == null; }
            }

            public bool HasSignups { get { return _signupCount > 0; } }
            public bool HasReferences { get { return _signupCount > 0 || _inputReferenceCount > 0; } }

            private AFDataCacheItem(AFDataCache dataCache, AFAttribute attribute, AFDataCacheUpdateOption updateOption)
            {
                Data = new AFData(dataCache, attribute, updateOption);
            }

            public static AFDataCacheItem CreateSignup(AFDataCache dataCache, AFAttribute attribute, AFDataCacheUpdateOption updateOption)
            {
                return new AFDataCacheItem(dataCache, attribute, updateOption) { _signupCount = 1 };
            }

            public static AFDataCacheItem CreateInput(AFDataCache dataCache, AFAttribute attribute)
            {
                return new AFDataCacheItem(dataCache, attribute, AFDataCacheUpdateOption.DataPipe) { _inputReferenceCount = 1 };
            }

            public bool TryAddSignupWithMode(AFDataCache dataCache, AFDataCacheUpdateOption updateOption, out Exception error)
            {
                // No signups means the item existed only as an input. Its data is disabled and
                // replaced by a new AFData in the requested mode.
                if (_signupCount == 0)
                {
                    // transfer to new data object
                    var attribute = this.Data.Attribute;
                    this.Data.DisableCache();
                    ++_signupCount;

                    Data = new AFData(dataCache, attribute, updateOption);
                    error = null;
                    return true;
                }

                if (this.Data.CacheUpdateOption == updateOption)
                {
                    error = null;
                    ++_signupCount;
                    return true;
                }

                // A signed-up attribute cannot change update mode while signups remain.
                error = new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CACHE_UPDATE_OPTION);
                return false;
            }

            public int RemoveSignup(AFDataCache dataCache)
            {
                // Signup removal does not go below zero. Cleared events are returned only when the
                // last signup goes, so the caller can reduce the total.
                if (_signupCount > 0)
                {
                    --_signupCount;
                }

                if (_signupCount == 0)
                {
                    var clearedCount = this.Data.DisableCache();

                    if (_inputReferenceCount > 0)
                    {
                        // If the attribute is still an input, it gets fresh data pipe data in
                        // place of the disabled signup data.
                        Data = new AFData(dataCache, this.Data.Attribute, AFDataCacheUpdateOption.DataPipe);
                    }

                    return clearedCount;
                }

                return 0;
            }

            public void AddInputReference()
            {
                ++_inputReferenceCount;
            }

            public void RemoveInputReference()
            {
                if (_inputReferenceCount > 0)
                {
                    --_inputReferenceCount;
                }
                else
                {
                    // Releasing an input reference that was never added throws instead of going
                    // negative.
                    throw new InvalidOperationException(Properties.NonTranslatable.UNEXPECTED_CANNOT_DECREMENT_SIGNUP_COUNT_BELOW_ZERO);
                }
            }

            public void SetSubscribedInputsForNonCachableOutput(AFDataCache dataCache, List<AFDataCacheItem> subscribedInputsForNotCachableOutput)
            {
                _subscribedInputsForNotCachableOutput = subscribedInputsForNotCachableOutput;

                // Without inputs the item queries its own inputs. With inputs it reads them from
                // this cache's provider.
                if (_subscribedInputsForNotCachableOutput == null)
                {
                    // Query inputs of a cachable output
                    Data.UpdateInputProvider(AFDataProvider.Query);
                }
                else
                {
                    // Snapshot subscribed inputs
                    Data.UpdateInputProvider(dataCache.DataProvider);
                }
            }

            public bool TryGetSubscribedInputsForNotCachableOutput(out List<AFDataCacheItem> subscribedInputsForNotCachableOutput)
            {
                subscribedInputsForNotCachableOutput = _subscribedInputsForNotCachableOutput;
                return subscribedInputsForNotCachableOutput != null;
            }
        }

        private sealed class CacheManagerEventSink : AFEventSink<AFAttribute>
        {
            AFDataCache _cacheManager;

            public CacheManagerEventSink(AFDataCache cacheManager)
                    : base(cacheManager)
            {
                _cacheManager = cacheManager;
                SuppressObserver = false;
            }

            public AFTime MinTime { get; set; }
            public int MinEventsPerAttribute { get; set; }
            public int MaxEventsPerAttribute { get; set; }

            protected override void PublishEventInternal(AFDataPipeEvent dataEvent, object streamInfo)
            {
                // Stream info is the AFDataCacheItem given at signup. A null item is only traced
                // and the event is dropped.
                var item = (AFDataCacheItem)streamInfo;
                if (item == null)
                {
                    if (AFETWTrace.IsErrorEnabled)
                    {
                        AFETWTrace.WriteError(NonTranslatable.ETW_CACHEMANAGEREVENTSINK_ERROR, dataEvent?.Value?.Attribute.Name, dataEvent?.Value?.Attribute.ID);
                    }
                    return;
                }

                // update cache from snapshot
                if (item.IsCachableFromUpdates && item.Data.IsUpdatedByDataPipe)
                {
                    // The cache is updated only for data pipe items without subscribed inputs. The
                    // floor and bounds are the ones set by UpdateData and the property setters.
                    item.Data.UpdateCache(dataEvent, MinTime, MinEventsPerAttribute, MaxEventsPerAttribute);
                }

                // calculate outputs from snapshot
                if (_hasObserver && !SuppressObserver && item.HasSignups)
                {
                    // Observers see events only for attributes with signups, not for input-only
                    // entries, and not while Add suppresses them.
                    base.PublishEventInternal(dataEvent, streamInfo);
                }
            }

            protected override void HandleStreamRemoval(AFAttribute streamWithError, object streamInfo)
            {
                _cacheManager._lookupTable.Remove(streamWithError);

                (streamInfo as AFDataCacheItem)?.Data.DisableCache();

                // Errors is a keyed result set of AFData only during Add. There, a removed
                // stream's success entry is dropped so it is reported as an error only.
                AFKeyedResults<AFAttribute, AFData> keyedResults = Errors as AFKeyedResults<AFAttribute, AFData>;
                if (keyedResults != null)
                {
                    keyedResults.Results.Remove(streamWithError);
                }
            }

            protected override void ReportErrorInternal(AFAttribute streamWithError, object streamInfo, System.Exception ex)
            {
                // Only report the error to the integration if attribute is still being monitored.
                if (((AFDataCacheItem)streamInfo).HasSignups)
                {
                    // Errors for input-only entries are not reported; only attributes with signups
                    // surface errors.
                    base.ReportErrorInternal(streamWithError, streamInfo, ex);
                }
            }
        }
    }
}
