/*
 * Loads input attribute data for a calculation time range into an AFDataCache one slice at a time
 * and serves it back to evaluation. The constructor sorts inputs into RecordedValues and GetValues
 * retrieval lists. It also registers outputs that feed back as inputs and primes them with their
 * value at or before the range start. Each UpdateData call asks the retrieval strategy for the
 * next time range, trims old events, fetches values and writes them to the cache, remembering the
 * last two events per attribute. It drops attributes whose data reaches the range end, then always
 * reports a completion time to the strategy and subscribed observers. Readers get cached data
 * through TryGetDataItem or the IAFDataProvider interface.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using NLog;
using NLog.Fluent;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.WCF;


namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Per-attribute retrieval state is kept across UpdateData calls, so each call continues the
    /// walk over QueryTimeRange from where the previous one stopped.
    /// </summary>
    internal class ANManualDataCache : IANManualDataCache
    {
        /// <summary>
        /// Page size, in events, for the paged RecordedValues calls built from
        /// _pagingConfiguration.
        /// </summary>
        private const int MaxEventsPerPage = 50000;
        /// <summary>
        /// These three bounds size each attribute's retrieval limit in adaptive mode; the
        /// constructor holds the arithmetic.
        /// </summary>
        private const int MaxTotalCachedEvents = 10000000;
        private const int MaxEventsPerAttribute = 1000000;
        private const int MinEventsPerAttribute = 1024;
        private const string MethodName = "CheckCacheNotSupported";

        private static readonly Logger _DataRetrievalLogger = ANLoggerExtensions.GetDataRetrievalLogger();
        /// <summary>
        /// Tolerance of 155 ticks (15.5 microseconds) that IsArtificialNoData uses to treat a
        /// no-data value as sitting on a query boundary.
        /// </summary>
        private static readonly TimeSpan MaxPITimeStampImprecision = TimeSpan.FromTicks(155);
        /// <summary>
        /// Created once for the type, so every instance reports the same identifier in
        /// CacheStatistics.
        /// </summary>
        private static readonly Guid ManualDataCacheID = Guid.NewGuid();
        /// <summary>
        /// Null until the reflection lookup runs, then whether a delegate was obtained; together
        /// with _getCheckCacheNotSupported it is filled once and reused by all instances.
        /// </summary>
        private static bool? _isCheckCacheNotSupportedMethodLoaded = null;
        private static Func<AFAttribute, bool> _getCheckCacheNotSupported;

        private readonly ANDataCacheConfiguration _configuration;
        private readonly PIPagingConfiguration _pagingConfiguration = new PIPagingConfiguration(PIPageType.EventCount, MaxEventsPerPage);
        /// <summary>
        /// The two retrieval lists hold only attributes still needing data; UpdateData removes an
        /// attribute once its events reach QueryTimeRange.EndTime, and TryRetrieveData removes
        /// failing ones.
        /// </summary>
        private AFAttributeList _attributesWithRecordedValues = new AFAttributeList();
        private AFAttributeList _attributesWithGetValues = new AFAttributeList();
        /// <summary>
        /// For each cached input, its two most recently written events; the keys also decide which
        /// inputs TrimData trims, and NeedsDataForRange and GetCompletionTimeToReport read the
        /// second slot.
        /// </summary>
        private Dictionary<AFAttribute, AFValue[]> _attributeToLastCachedValues;
        private IList<ANDataCacheRangeResolver> _attributeRangeResolver;
        private List<IANManualDataCacheObserver> _observers;
        private ANDataRetrievalStrategy _dataRetrievalStrategy;
        /// <summary>
        /// Per-attribute event limit handed to retrievals only when the strategy allows resetting
        /// its increment.
        /// </summary>
        private int _maxRetrievalCountPerAttribute;
        private AFDataCache _dataCache;
        private int _cachedInputsCount;
        private int _cachedOutputsCount;
        /// <summary>
        /// Running sum of retrieved events across UpdateData calls, increased in ReportCompletion.
        /// </summary>
        private long _totalEventCount;

        /// <summary>
        /// Defaults to adaptive partial-range retrieval, with a strategy built for the same time
        /// range.
        /// </summary>
        public ANManualDataCache(AFTimeRange timeRange, IEnumerable<ANInputAttributeInfo> inputs, IEnumerable<AFAttribute> outputsUsedAsInput, ANDataRetrievalMode mode = ANDataRetrievalMode.AdaptivePartialRange)
            : this(timeRange, inputs, outputsUsedAsInput, new ANDataRetrievalStrategy(timeRange, mode))
        {
        }


        internal ANManualDataCache(AFTimeRange timeRange, IEnumerable<ANInputAttributeInfo> inputs, IEnumerable<AFAttribute> outputsUsedAsInput, ANDataRetrievalStrategy strategy)
            : this(timeRange, inputs, outputsUsedAsInput, strategy, ANDataCacheConfiguration.Default)
        {
        }


        /// <summary>
        /// Order matters: QueryTimeRange is set before AddOutputs primes outputs with its start
        /// time, and AddInputs runs before sizing so that _cachedInputsCount is already known.
        /// </summary>
        internal ANManualDataCache(AFTimeRange timeRange, IEnumerable<ANInputAttributeInfo> inputs, IEnumerable<AFAttribute> outputsUsedAsInput, ANDataRetrievalStrategy strategy, ANDataCacheConfiguration configuration)
        {
            if (inputs == null)
                throw new ArgumentNullException("inputs");
            if (outputsUsedAsInput == null)
                throw new ArgumentNullException("outputsUsedAsInput");
            if (strategy == null)
                throw new ArgumentNullException("strategy");
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            QueryTimeRange = timeRange;
            _dataRetrievalStrategy = strategy;
            _dataCache = new AFDataCache();
            _configuration = configuration;

            AddInputs(inputs, outputsUsedAsInput);
            AddOutputs(outputsUsedAsInput);
            _dataCache.MinCacheEventsPerAttribute = configuration.MinCacheEventsPerAttribute;
            // The time-based limit is set to the largest span, leaving removal of old events to
            // TrimData.
            _dataCache.CacheTimeSpan = TimeSpan.MaxValue;

            if (_dataRetrievalStrategy.Mode == ANDataRetrievalMode.AdaptivePartialRange)
            {
                int inputsCount = Math.Max(1, _cachedInputsCount);
                // Example: 20 cached inputs give min(10,000,000 / 20, 1,000,000) = 500,000 per
                // attribute and a cache cap of 1,000,000; 50,000 inputs give 200, raised to the
                // 1,024 floor with a cap of 2,048. Zero inputs count as one, which avoids a
                // division by zero and yields 1,000,000.
                _maxRetrievalCountPerAttribute = Math.Max(MinEventsPerAttribute, Math.Min(MaxTotalCachedEvents / inputsCount, MaxEventsPerAttribute));
                _dataCache.MaxCacheEventsPerAttribute = 2 * _maxRetrievalCountPerAttribute;
            }
            else
            {
                // Other modes pass no count limit to retrievals, and the per-attribute cache cap
                // stays at 1,000,000 events.
                _maxRetrievalCountPerAttribute = Int32.MaxValue;
                _dataCache.MaxCacheEventsPerAttribute = MaxEventsPerAttribute;
            }
        }


        public AFTimeRange QueryTimeRange { get; private set; }


        /// <summary>
        /// Builds a new snapshot on every read; the two timing fields are zero and the pipe
        /// statistics list is empty.
        /// </summary>
        public ANDataCacheStatistics CacheStatistics => new ANDataCacheStatistics(ManualDataCacheID,
                                                                                  _cachedInputsCount,
                                                                                  _cachedOutputsCount,
                                                                                  _dataCache.EventsCached,
                                                                                  _totalEventCount,
                                                                                  _dataCache.CacheHitCount,
                                                                                  _dataCache.MissedHitCount,
                                                                                  new TimeSpan(0, 0, 0),
                                                                                  new TimeSpan(0, 0, 0),
                                                                                  new List<ANDataPipeStatistics>());

        /// <summary>
        /// Once the strategy reports completion, UpdateData returns null without retrieving
        /// anything.
        /// </summary>
        public bool IsUpdateCompleted => _dataRetrievalStrategy.IsCompleted;


        internal AFDataCache DataCache => _dataCache;


        private bool HasAttributesToQuery => _attributesWithGetValues.Count > 0 || _attributesWithRecordedValues.Count > 0;


        /// <summary>
        /// The time context is not used; lookup is by attribute only, and false means no cache
        /// exists or it holds no item for the attribute.
        /// </summary>
        public bool TryGetDataItem(AFAttribute attribute, ANTimeContext timeContext, out AFData data)
        {
            data = null;
            return (_dataCache != null) && (_dataCache.TryGetItem(attribute, out data));
        }

        bool IAFDataProvider.TryGetItem(AFAttribute attribute, out AFData data)
        {
            return TryGetDataItem(attribute, ANTimeContext.TriggerTime, out data);
        }

        /// <summary>
        /// Writes that fail with the two exception types below are dropped silently, so callers can
        /// write values for attributes this cache does not hold.
        /// </summary>
        public void WriteToCache(AFValue value, AFUpdateOption updateOption)
        {
            try
            {
                if (_dataCache != null)
                {
                    _dataCache.WriteToCache(value, updateOption);
                }
            }
            catch (InvalidOperationException) // attribute is too far from the middle of the window and out side the data cache
            {

            }
            catch (KeyNotFoundException)      // attribute is not in the data cache 
            {

            }
        }


        public void Dispose()
        {
            if (_dataCache != null)
            {
                _dataCache.Dispose();
            }
        }



        /// <summary>
        /// Observers are notified in subscription order; subscribing the same observer twice makes
        /// it receive every notification twice.
        /// </summary>
        public void Subscribe(IANManualDataCacheObserver observer)
        {
            if (_observers == null)
                _observers = new List<IANManualDataCacheObserver>();

            _observers.Add(observer);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry.
        /// </summary>
        public void Unsubscribe(IANManualDataCacheObserver observer)
        {
            if (_observers != null)
                _observers.Remove(observer);
        }



        /// <summary>
        /// Asks each input's range resolver for a count and a cutoff time, cached or not, but trims
        /// only attributes still present in _attributeToLastCachedValues. A failure on one
        /// attribute is logged with throttling, and the loop moves on to the next.
        /// </summary>
        public void TrimData(AFTime relativeToMinTime)
        {
            var stopWatch = Stopwatch.StartNew();

            foreach (var resolver in _attributeRangeResolver)
            {
                var attribute = resolver.Attribute;
                // With CacheTimeSpanInMinutes of 10 the bound sits 600 seconds before
                // relativeToMinTime; with 0 or less it is relativeToMinTime itself.
                var newerThan = (_configuration.CacheTimeSpanInMinutes > 0) ? (new AFTime(relativeToMinTime.UtcSeconds - _configuration.CacheTimeSpanInMinutes * 60)) : relativeToMinTime;
                var count = resolver.ResolveCounts();
                var noOlderThan = resolver.ResolveTimeRanges(relativeToMinTime, newerThan, null);

                try
                {
                    if (_attributeToLastCachedValues != null && _attributeToLastCachedValues.ContainsKey(attribute))
                        _dataCache.TrimData(attribute, noOlderThan, count);

                    if(_DataRetrievalLogger.IsTraceEnabled)
                        _DataRetrievalLogger.Trace().Message($"Finished trimming data for attribute {attribute?.GetPath()}. Time: {noOlderThan.ToPIFormatString()} Count: {count}").Write();
                }
                catch (Exception ex)
                {
                    _DataRetrievalLogger.Error().Exception(ex).Message($"Error trimming data for attribute {attribute?.GetPath()}.").WriteThrottled(this);
                }
            }

            if (_DataRetrievalLogger.IsDebugEnabled)
            {
                stopWatch.Stop();
                _DataRetrievalLogger.Debug(string.Format("Finished trimming data for {0} attributes. Trimming elapsed time: {1} ms", _attributeRangeResolver.Count, stopWatch.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Returns null when already finished or when retrieval recorded no errors; otherwise it
        /// returns an error set, which may have HasErrors cleared when only some attributes failed.
        /// </summary>
        public AFErrors<AFAttribute> UpdateData(AFTime evaluationHorizon)
        {
            if (IsUpdateCompleted)
                return null;

            long totalCount = 0;
            var queryRange = AFTimeRange.Empty;
            AFErrors<AFAttribute> errors = null;
            try
            {
                // The underlying cache is advanced to the horizon before the next slice is
                // requested from the strategy.
                _dataCache.UpdateData(evaluationHorizon);
                queryRange = _dataRetrievalStrategy.GetNextTimeRange();
                // Trimming uses the evaluation horizon, or the new slice start when no horizon is
                // given; nothing is trimmed when both are AFTime.MinValue.
                var trimTime = evaluationHorizon != AFTime.MinValue ? evaluationHorizon : queryRange.StartTime;
                if (trimTime != AFTime.MinValue)
                    TrimData(trimTime);

                List<AFValues> valuesList;
                // The count limit applies only when the strategy can shrink its range, and then
                // the first error stops retrieval so that a smaller range can be retried.
                bool resetIncrement = _dataRetrievalStrategy.CanResetIncrement;
                int? maxRetrievalCountPerAttribute = resetIncrement ? _maxRetrievalCountPerAttribute : (int?)null;
                bool success = TryRetrieveData(queryRange, resetIncrement, maxRetrievalCountPerAttribute, out valuesList, out errors);
                
                // try again with retry logic on - only valid if the time range has been incremented and
                // partial retrieval is used. If retry logic is on then we return no data
                if (!success && _dataRetrievalStrategy.TryResetIncrement())
                {
                    var originalQueryRange = queryRange;
                    queryRange = _dataRetrievalStrategy.GetNextTimeRange();
                    _DataRetrievalLogger.Debug().Message("Error when retrieving data for inputs for range {0}. Retrying with range {1}.", originalQueryRange, queryRange).Write();
                    // The retry has no count limit and continues past errors, so valuesList holds
                    // every attribute that succeeded.
                    TryRetrieveData(queryRange, false, null, out valuesList, out errors);
                }

                // ProcessRetrievedValues returns true once an attribute's data reaches the end of
                // QueryTimeRange, so the attribute is dropped from whichever retrieval list holds
                // it and later slices skip it.
                foreach (var values in valuesList)
                {
                    totalCount += values.Count;
                    if (ProcessRetrievedValues(values, queryRange))
                    {
                        if (!_attributesWithRecordedValues.Remove(values.Attribute))
                            _attributesWithGetValues.Remove(values.Attribute);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the retrieval marks every attribute still awaiting data
                // with that same error.
                errors = new AFErrors<AFAttribute>();
                foreach (var att in _attributesWithRecordedValues)
                    errors.AddError(att, ex);
                foreach (var att in _attributesWithGetValues)
                    errors.AddError(att, ex);
            }
            finally
            {
                // Completion is reported even after an exception; if GetNextTimeRange never ran,
                // the end time of AFTimeRange.Empty is passed.
                var reportCompletionTime = GetCompletionTimeToReport(queryRange.EndTime);
                ReportCompletion(reportCompletionTime, totalCount);
            }

            return errors;
        }

        internal AFDataCacheUpdateOption GetUpdateOption(AFAttribute attribute)
        {
            return _dataCache.GetItemUpdateOption(attribute);
        }
        static bool IsRecordedValuesSupported(AFAttribute attribute)
        {
            return attribute.TryIsSupportedDataMethod(AFDataMethods.RecordedValues);
        }
        static bool IsDataPipeSupported(AFAttribute attribute)
        {
            return attribute.TryIsSupportedDataMethod(AFDataMethods.DataPipe);
        }
        /// <summary>
        /// Chosen only for attributes without AF data method support whose data reference
        /// advertises GetValues; a null attribute yields false.
        /// </summary>
        static bool IsGetValuesSupported(AFAttribute attribute)
        {
            return (attribute != null) && !attribute.IsAnyDataMethodSupported && ((attribute.SupportedMethods & AFDataReferenceMethod.GetValues) == AFDataReferenceMethod.GetValues);
        }
        /// <summary>
        /// Hitting the limit counts as partial: with maxCount 1,024 and 1,024 returned values the
        /// attribute gets an ArgumentException, while a null limit never flags.
        /// </summary>
        static bool IsPartialResult(AFValues values, int? maxCount, out Exception error)
        {
            error = null;
            if (maxCount != null && values.Count >= maxCount.Value)
            {
                error = new ArgumentException(string.Format("Partial results for attribute {0}", values.Attribute.Name));
            }
            return (error != null);
        }

        /// <summary>
        /// True for a no-data value lying within 155 ticks of either end of the range.
        /// </summary>
        static bool IsArtificialNoData(AFTimeRange queryRange, AFValue value)
        {
            return ((value.Timestamp <= queryRange.StartTime + MaxPITimeStampImprecision) || (value.Timestamp >= queryRange.EndTime - MaxPITimeStampImprecision)) && ValueHelper.IsNoData(value);
        }

        /// <summary>
        /// Looks up a non-public AFAttribute instance method by reflection at most once per type;
        /// if found it is wrapped as an open-instance delegate, and the outcome is cached as true
        /// or false for later calls.
        /// </summary>
        static bool TryLoadCheckCacheSupportedMethod()
        {
            if (!_isCheckCacheNotSupportedMethodLoaded.HasValue)
            {
                // Due to caching, AttributeRangeResolver.GetAttributeContextRange can fail during hi checkpoint recovery for attributes that us linear model or attribute template.
                // Detect this scenario by calling CheckCacheNotSupported() but do not throw an exception. 
                var checkCacheNotSupportedMethod = typeof(AFAttribute).GetMethod(MethodName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (checkCacheNotSupportedMethod != null)
                {
                    _getCheckCacheNotSupported = (Func<AFAttribute, bool>)checkCacheNotSupportedMethod.CreateDelegate(typeof(Func<AFAttribute, bool>));
                }
                _isCheckCacheNotSupportedMethodLoaded = (_getCheckCacheNotSupported != null);
            }
            return _isCheckCacheNotSupportedMethodLoaded.Value;
        }

        /// <summary>
        /// A single-value result holding an exception is an error, except for two specific PI
        /// status codes and an ArgumentOutOfRangeException about minPercentGood, which pass as
        /// normal data.
        /// </summary>
        static bool IsError(AFValues values, out Exception error)
        {
            error = null;
            if (values.Count == 1 && values[0].Value is Exception)
            {
                var attributeError = (Exception)values[0].Value;
                if (attributeError is PIException)
                {
                    var piError = (PIException)attributeError;
                    if (piError.StatusCode == -11057 || piError.StatusCode == -11059)
                        return false;
                }
                else if (attributeError is ArgumentOutOfRangeException)
                {
                    ArgumentOutOfRangeException argError = (ArgumentOutOfRangeException)attributeError;
                    if ("minPercentGood".Equals(argError.ParamName))
                        return false;
                }

                error = attributeError;
            }
            return error != null;
        }

        /// <summary>
        /// Creates the error set on first use, so callers can keep passing null until something
        /// fails.
        /// </summary>
        static void AddAndLogError(AFAttribute attribute, Exception attributeError, ref AFErrors<AFAttribute> errors)
        {
            if (errors == null)
                errors = new AFErrors<AFAttribute>();

            errors.AddError(attribute, attributeError);
            _DataRetrievalLogger.Debug().Message("Error for attribute {0}", attribute).Exception(attributeError).Write();
        }

        /// <summary>
        /// Outputs that feed back as inputs are skipped here and handled by AddOutputs. PI Point
        /// references without DataPipe support are not cached; otherwise RecordedValues is
        /// preferred over GetValues, and an attribute supporting neither is left out.
        /// </summary>
        void AddInputs(IEnumerable<ANInputAttributeInfo> inputs, IEnumerable<AFAttribute> outputsUsedasInput)
        {
            _attributeToLastCachedValues = new Dictionary<AFAttribute, AFValue[]>();
            foreach (var attribute in inputs.Select(i => i.Attribute))
            {
                //processing should have been checking inputs used as output, but let's do it again here
                if (!outputsUsedasInput.Contains(attribute))
                {
                    bool isInputCached = true;
                    // Ignore complex PI points as they do not support RecordedValues, but they support GetValues
                    // We do not want to use GetValues as it is much slower than using RecordedValues
                    if (attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.ID == Constants.DataReferenceIDs.PIPoint && !IsDataPipeSupported(attribute))
                    {
                        isInputCached = false;
                        if (_DataRetrievalLogger.IsTraceEnabled)
                        {
                            _DataRetrievalLogger.Trace(string.Format("Not caching {0} because it is a complex PI Point.", attribute));
                        }
                    }
                    else if (IsRecordedValuesSupported(attribute))
                    {
                        _attributesWithRecordedValues.Add(attribute);
                        if (_DataRetrievalLogger.IsTraceEnabled)
                        {
                            _DataRetrievalLogger.Trace(string.Format("{0} is cached because it supports RecordedValues.", attribute));
                        }
                    }
                    else if (IsGetValuesSupported(attribute))
                    {
                        _attributesWithGetValues.Add(attribute);
                        if (_DataRetrievalLogger.IsTraceEnabled)
                        {
                            _DataRetrievalLogger.Trace(string.Format("{0} is cached because it supports GetValues.", attribute));
                        }
                    }
                    else
                    {
                        isInputCached = false;
                        if (_DataRetrievalLogger.IsTraceEnabled)
                        {
                            _DataRetrievalLogger.Trace(string.Format("{0} is not cached because it does not support RecordedValues nor GetValues.", attribute));
                        }
                    }

                    if (isInputCached)
                    {
                        _cachedInputsCount++;
                        _attributeToLastCachedValues[attribute] = new AFValue[2]; //first element for last event of previous set and second element for first event of the next set

                        if (_DataRetrievalLogger.IsDebugEnabled)
                        {
                            _DataRetrievalLogger.Debug(string.Format("Caching {0}. Total cached inputs: {1}.", attribute, _cachedInputsCount));
                        }
                    }
                    else
                    {
                        if (_DataRetrievalLogger.IsDebugEnabled)
                        {
                            _DataRetrievalLogger.Debug(string.Format("Not caching {0}. Total cached inputs: {1}.", attribute, _cachedInputsCount));
                        }
                    }
                }
            }

            // AFDataMethods.RecordedValues
            _dataCache.Add(_attributesWithRecordedValues, AFDataCacheUpdateOption.Replace);
            // AFDataMethods.GetValue.
            _dataCache.Add(_attributesWithGetValues, AFDataCacheUpdateOption.Replace);

            // Resolvers are built for every input, cached or not, and TrimData walks all of them.
            _attributeRangeResolver = inputs.Select(a => new ANDataCacheRangeResolver(a.Attribute, a.InputTimeRanges)).ToList();
        }


        /// <summary>
        /// Outputs are registered with the cache's default update option and counted in full,
        /// whether or not priming succeeds.
        /// </summary>
        void AddOutputs(IEnumerable<AFAttribute> outputsUsedAsInput)
        {
            var attributes = outputsUsedAsInput.ToList();
            _cachedOutputsCount = attributes.Count;
            _dataCache.Add(attributes);

            // Primes cached outputs with values that exist before the evaluation starts.
            foreach (var attribute in outputsUsedAsInput)
            {
                if (attribute.TryIsSupportedDataMethod(AFDataMethods.RecordedValue))
                {
                    // A returned exception is logged instead of cached, and no-data results are
                    // skipped.
                    var initialOutputData = attribute.Data.RecordedValue(QueryTimeRange.StartTime, AFRetrievalMode.AtOrBefore, null);
                    if (!ValueHelper.IsNoData(initialOutputData))
                    {
                        Exception resultError;
                        if ((resultError = initialOutputData.Value as Exception) != null)
                        {
                            _DataRetrievalLogger.Debug().Message("Failed to get initial data for I/O attribute {0}", initialOutputData.Attribute?.Name ?? string.Empty).Exception(resultError).Write();
                        }
                        else
                        {
                            _dataCache.WriteToCache(initialOutputData, AFUpdateOption.Insert);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when no error was recorded. With returnOnFirstError set it stops at
        /// the first failing attribute, leaving valuesList partly filled; otherwise failing
        /// attributes are dropped from retrieval and their cache entries removed.
        /// </summary>
        bool TryRetrieveData(AFTimeRange queryRange, bool returnOnFirstError, int? maxCountPerAttribute, out List<AFValues> valuesList, out AFErrors<AFAttribute> errors)
        {
            _DataRetrievalLogger.Debug().Message("Retrieving events for time range [{0}]/[{1}]...", queryRange, QueryTimeRange).Write();
            // Except in PreloadAll mode, RecordedValues attributes whose last stored event already
            // lies at or past the slice end are not queried.
            var attributesWithRecordedValues = _dataRetrievalStrategy.Mode == ANDataRetrievalMode.PreloadAll ? _attributesWithRecordedValues : new AFAttributeList(_attributesWithRecordedValues.Where(att => NeedsDataForRange(att, queryRange)));
            int count = attributesWithRecordedValues.Count + _attributesWithGetValues.Count;
            valuesList = new List<AFValues>(count);
            errors = null;

            int errorsCount = 0;
            // _attributesWithRecordedValues should be updated for every attribute that does not support GetValues. Should reparse after above block.
            if (attributesWithRecordedValues.Count > 0)
            {
                _DataRetrievalLogger.Debug().Message("Retrieved recorded values for {0} attributes.", attributesWithRecordedValues.Count).Write();

                IEnumerable<AFValues> recordedValuesList;
                try
                {
                    // A missing limit is passed to the paged call as 0.
                    var pageMaxCount = maxCountPerAttribute != null ? maxCountPerAttribute.Value : 0;
                    // Outside boundaries add the events just before and after the slice, which
                    // HandleBoundaryEvents later reconciles with the stored ones.
                    recordedValuesList = attributesWithRecordedValues.Data.RecordedValuesWithRetry(queryRange, AFBoundaryType.Outside, null, false, _pagingConfiguration, pageMaxCount);
                }
                catch (OperationCanceledException)
                {
                    // OperationCanceledException is thrown in PIPagingConfiguration.ValidateMaxCount when retrieved values are more than the PIPagingConfiguration.MaximumPageSize.
                    // This PIPagingConfiguration object is shared among all calculation processors. Just throw the error instead of masking it with per row BadValue results.
                    if (_pagingConfiguration.Error != null)
                        throw _pagingConfiguration.Error;
                    else
                        throw;
                }

                foreach (var values in recordedValuesList)
                {
                    Exception resultError;
                    // The partial-result check runs only when the values are not already an error.
                    if ((IsError(values, out resultError) || IsPartialResult(values, maxCountPerAttribute, out resultError)))
                    {
                        AddAndLogError(values.Attribute, resultError, ref errors);
                        if (returnOnFirstError)
                            return false;

                        _attributesWithRecordedValues.Remove(values.Attribute);
                        RemoveCachedAttribute(values.Attribute); // cached attribute must not be in the collection when calling DataCache.Remove
                        ++errorsCount;
                    }
                    else
                    {
                        valuesList.Add(values);
                    }
                }
            }

            // Failing GetValues attributes are collected and removed after the loop, since
            // _attributesWithGetValues is being enumerated.
            List<AFAttribute> attsWithGetValuesErrors = null;

            foreach (var attribute in _attributesWithGetValues)
            {
                // GetValues do not have 100K limit to worry about, so no need for paging code
                var values = attribute.GetValuesWithRetry(queryRange, 0, null);

                Exception resultError;
                if (IsError(values, out resultError))
                {
                    AddAndLogError(values.Attribute, resultError, ref errors);
                    if (returnOnFirstError)
                        return false;

                    if (attsWithGetValuesErrors == null)
                        attsWithGetValuesErrors = new List<AFAttribute>();

                    attsWithGetValuesErrors.Add(attribute);
                    RemoveCachedAttribute(values.Attribute); // cached attribute must not be in the collection when calling DataCache.Remove
                    ++errorsCount;
                }
                else
                {
                    valuesList.Add(values);
                }
            }

            if (attsWithGetValuesErrors != null)
            {
                foreach (var att in attsWithGetValuesErrors)
                {
                    _attributesWithGetValues.Remove(att);
                }
            }

            // If all attributes have error then we will break early without processing result
            // so we must attribute the errors here. If some attributes have no errors we want
            // to proceed and ignore them so we avoid a situation of always retrying.
            // The only exception to this is if the errors is not empty and some attributes do have
            // error then will will return null indicating that all has no error.
            // This is an indication that processing can procced which is true because we have some values
            // for attributes to process even though those attributes may be in error in the context of PA output.
            if (errors != null)
            {
                // Example: 3 attributes queried and 1 failing gives 1 != 3, so HasErrors is
                // cleared; if all 3 fail it stays set. Either way the method returns false because
                // errors is not null.
                if (errorsCount <= 0 || errorsCount != count)
                    errors.HasErrors = false;
            }

            return (errors == null);
        }

        /// <summary>
        /// Returns true when the attribute needs no more data: its last value reaches
        /// QueryTimeRange.EndTime, or the reflected check reported caching unsupported after a
        /// boundary no-data value. An empty result or a missing attribute returns false and writes
        /// nothing.
        /// </summary>
        bool ProcessRetrievedValues(AFValues retrievedValues, AFTimeRange partialTimeRange)
        {
            int retrievedValuesCount = retrievedValues.Count;
            AFAttribute retrievedValuesAttribute = retrievedValues.Attribute;
            if (retrievedValuesCount > 0 && retrievedValuesAttribute != null)
            {
                bool isCheckCacheNotSupported = false;
                // The reflected check runs only when the last value is a boundary no-data and the
                // method could be loaded.
                if (IsArtificialNoData(partialTimeRange, retrievedValues[retrievedValuesCount - 1]) && TryLoadCheckCacheSupportedMethod())
                {
                    isCheckCacheNotSupported = _getCheckCacheNotSupported(retrievedValuesAttribute);
                }

                if (!isCheckCacheNotSupported)
                {
                    // Indexing requires the attribute to be a cached input; RemoveCachedAttribute
                    // calls always pair with removal from the retrieval lists.
                    var lastCachedValues = _attributeToLastCachedValues[retrievedValuesAttribute];
                    HandleBoundaryEvents(lastCachedValues, retrievedValues[0].Timestamp);
                    // After the loop, slot 0 holds the second-to-last value and slot 1 the last;
                    // for values at t1, t2, t3 the slots end as t2, t3.
                    for (int i = 0; i < retrievedValues.Count; ++i)
                    {
                        var value = retrievedValues[i];

                        // Write cached value with Insert option because another data cache can be sharing one or more attributes.
                        _dataCache.WriteToCache(value, AFUpdateOption.Insert);
                        // do not update the cache with anything other than the first and last events
                        lastCachedValues[0] = lastCachedValues[1];
                        lastCachedValues[1] = value;
                    }
                }

                // Observers get every value except boundary no-data, even when caching was
                // skipped.
                ReportValues(retrievedValuesAttribute, retrievedValues.Where(val => !IsArtificialNoData(partialTimeRange, val)));

                if (!isCheckCacheNotSupported)
                {
                    return retrievedValues[retrievedValuesCount - 1].Timestamp >= QueryTimeRange.EndTime;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks from slot 1 to slot 0 and removes from the cache any stored boundary event at or
        /// after the new first event, clearing that slot. Example: stored 10:00 and 10:05 with a
        /// new first event at 10:05 removes 10:05 and keeps 10:00.
        /// </summary>
        void HandleBoundaryEvents(AFValue[] lastCachedValues, AFTime firstEventTime)
        {
            // update data cache from last value to first for boundary events stored in previous iterations
            for (int i = lastCachedValues.Length - 1; i >= 0; --i)
            {
                var lastCachedValue = lastCachedValues[i];
                if (lastCachedValue != null)
                { //either first because newly retrieved data starting before next cached data or when cached data span a larger period than last retrieved data
                    if (firstEventTime <= lastCachedValue.Timestamp)
                    {
                        _dataCache.WriteToCache(lastCachedValue, AFUpdateOption.Remove);
                        lastCachedValues[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Dropping the dictionary entry also takes the attribute out of the set TrimData trims.
        /// </summary>
        void RemoveCachedAttribute(AFAttribute attribute)
        {
            if (_attributeToLastCachedValues != null)
            {
                if (_attributeToLastCachedValues.ContainsKey(attribute))
                    _attributeToLastCachedValues.Remove(attribute);
            }

            // _dataCache.TrimData is not called so we need to remove dataset from ANDataCache._dataProvider
            // so that 
            //     1) data cache can be updated if attributes is cached in the sibling data cache in keeping it up to date and 
            //     2) old data is not returned by the data cache
            _dataCache.Remove(new List<AFAttribute>() { attribute });
        }

        /// <summary>
        /// True when nothing has been written yet for the attribute or its latest written event is
        /// before the slice end; the attribute must have an entry in _attributeToLastCachedValues.
        /// </summary>
        bool NeedsDataForRange(AFAttribute attribute, AFTimeRange queryRange)
        {
            AFValue curDataLast = _attributeToLastCachedValues[attribute][1];
            return curDataLast == null || curDataLast.Timestamp < queryRange.EndTime;
        }

        /// <summary>
        /// Example for the recorded-values branch: range end 12:00, slice end 10:00 and last events
        /// at 10:30 and 11:00 give a minimum of 10:30, reported as is; if one attribute stopped at
        /// 09:50, that minimum is raised to the slice end 10:00.
        /// </summary>
        AFTime GetCompletionTimeToReport(AFTime partialQueryEndTime)
        {
            AFTime reportCompletionTime;
            if (!HasAttributesToQuery)
            {
                // Cached attributes are constants. Completion time can be reported as the query end time because cached attributes have no events.
                reportCompletionTime = QueryTimeRange.EndTime;
            }
            else if (_attributesWithGetValues.Count > 0)
            {
                // GetValues retrieval is not a paging retrieval. Completion time can be reported as the when retrieval is returned.
                reportCompletionTime = partialQueryEndTime;
            }
            else
            {
                var earliestTimeCachedValue = QueryTimeRange.EndTime; //end time will be lowered if all attributes has recorded data and
                foreach (var att in _attributesWithRecordedValues)
                {
                    //value before the query range or where the retrieval reached a threshold are not considered
                    AFValue attributeLastCachedValue = _attributeToLastCachedValues[att][1];
                    // An attribute with nothing written yet counts as having reached the slice
                    // end.
                    var timestamp = attributeLastCachedValue != null ? attributeLastCachedValue.Timestamp : partialQueryEndTime;
                    if (timestamp < earliestTimeCachedValue)
                        earliestTimeCachedValue = timestamp;
                }
                reportCompletionTime = (earliestTimeCachedValue > partialQueryEndTime) ? earliestTimeCachedValue : partialQueryEndTime;
            }
            return reportCompletionTime;
        }

        void ReportValues(AFAttribute attribute, IEnumerable<AFValue> values)
        {
            if (_observers != null)
            {
                foreach (var o in _observers)
                {
                    o.OnNext(attribute, values);
                }
            }
        }

        /// <summary>
        /// The strategy is told of completion before the observers, with the number of events
        /// retrieved in this call.
        /// </summary>
        void ReportCompletion(AFTime eventHorizon, long retrievalCount)
        {
            _totalEventCount = _totalEventCount + retrievalCount;
            _dataRetrievalStrategy.OnCompleted(eventHorizon, retrievalCount);
            if (_observers != null)
            {
                foreach (var o in _observers)
                {
                    o.OnCompleted(eventHorizon);
                }
            }
        }
    }

}
