/*
 * Describes a recorded-values retrieval by count from a fixed start time and direction, and adapts
 * it to each route the data layer can take. The single and bulk call paths get their method names
 * and positional parameter arrays. Version partitioning gets an open-ended time range, and the
 * nested versioned class turns it into a partitioned time-range retrieval capped by the count. For
 * calculations, a widened input query is built once and cached in _inputQuery;
 * GenerateOutputTimesAndInterpolatedData then merges, range-trims and count-trims the inputs back
 * to the requested count.
 */
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Query
{
    internal class RecordedValuesByCountQuery : MultipleValuesQuery
    {
        #region Fields

        readonly AFTime _startTime;
        readonly int _count;
        readonly bool _forward;
        readonly AFBoundaryType _boundaryType;
        readonly string _filterExpression;
        readonly bool _includeFilteredValues;

        /// <summary>
        /// Cached once so trimming and the choice of input-query expansion both test the same
        /// Inside flag.
        /// </summary>
        readonly bool _isInsideBoundary;

        /// <summary>
        /// Always the negation of _forward; it drives the reported output order and the reversal
        /// test in PostProcessValues.
        /// </summary>
        readonly bool _isTimeRangeReversed;

        /// <summary>
        /// True only for the widened query built in GetQueryForCalculationInputs, which makes that
        /// query return itself there and changes the reversal test in PostProcessValues.
        /// </summary>
        readonly bool _isInputQuery;

        /// <summary>
        /// Not readonly because it is built lazily on the first request for calculation inputs and
        /// reused afterwards.
        /// </summary>
        RecordedValuesByCountQuery _inputQuery;
        #endregion

        public RecordedValuesByCountQuery(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType,
                                          string filterExpression, bool includeFilteredValues)
            : this(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues, false)
        { }

        /// <summary>
        /// The count is clamped before it is validated, so 2,000,000,000 becomes 1,000,000,000 and
        /// is accepted, while 0 or any negative count throws with the maximum formatted into the
        /// message.
        /// </summary>
        private RecordedValuesByCountQuery(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType,
                                          string filterExpression, bool includeFilteredValues, bool isInputQuery)
        {
            _isInputQuery = isInputQuery;

            // Convert oversized count to maximum count to be nice.
            if (count > 1000000000)
            {
                count = 1000000000;
            }

            if (count <= 0)
            {
                throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_COUNT, (int)1000000000), "count");
            }

            _startTime = startTime;
            _forward = forward;
            _count = count;

            _boundaryType = boundaryType;
            _filterExpression = filterExpression;
            _includeFilteredValues = includeFilteredValues;

            _isInsideBoundary = boundaryType == AFBoundaryType.Inside;

            _isTimeRangeReversed = !forward;
        }

        #region Query Definition

        // Raw Query
        protected override string MethodName
        {
            get { return "RecordedValuesByCount"; }
        }

        protected override object[] GetMethodParameters()
        {
            return new object[] { _startTime, _count, _forward, _boundaryType, null, _filterExpression, _includeFilteredValues };
        }

        // Bulk Version of Query
        protected override string BulkMethodName
        {
            get { return "ListGetRecordedValuesByCount"; }
        }

        protected override object[] GetBulkMethodParameters(System.Collections.Generic.IList<AFAttribute> attributes,
                                                            PI.PIPagingConfiguration pagingConfig)
        {
            return new object[] { attributes, _startTime, _count, _forward, _boundaryType, _filterExpression, _includeFilteredValues, pagingConfig, null };
        }

        // Common Definition
        protected override int UomParameterIndex
        {
            // Index 4 is the null slot in the array from GetMethodParameters, after start time,
            // count, direction and boundary type.
            get { return 4; }
        }

        // Query for Version partitioning
        public override AFTimeRange TimeRangeToPartition
        {
            get
            {
                // A backward query yields a reversed range from the start time down to
                // AFTime.MinValue, so the partition range always begins at _startTime.
                return _forward ? new AFTimeRange(_startTime, AFTime.MaxValue) : new AFTimeRange(_startTime, AFTime.MinValue);
            }
        }

        public override AFDataMethods QueryDataMethod
        {
            get { return AFDataMethods.RecordedValuesByCount; }
        }

        public override AFTime ErrorTimeStamp
        {
            get { return _startTime; }
        }
        #endregion

        #region Calc Context

        // Note that this code path is used by all non-aligned calcs.
        public override System.Collections.Generic.List<AFTime> GenerateOutputTimesAndInterpolatedData(System.Collections.Generic.List<AFValues> unalignedData,
                                                    out AFValues[] interpolatedData, out bool isOrderReversed)
        {
            // Remember the reversal state on the query state.
            isOrderReversed = _isTimeRangeReversed;

            // Get everything aligned so we can stop querying.
            if (_boundaryType == AFBoundaryType.Outside)
            {
                // Only Outside results get their last values aligned, using _startTime as the
                // reference time.
                AlignNowBoundariesForLastValues(unalignedData, _startTime);
            }

            // Merges every input's timestamps into one list and fills interpolatedData with each
            // input's values at those times.
            System.Collections.Generic.List<AFTime> unifiedTimes = GenerateRecordedTimes(unalignedData, out interpolatedData);

            if (unifiedTimes.Count > 0)
            {
                AFData.EndPointProcessMode endPointMode;
                AFTimeRange timeRange;

                // Forward reads from the start time onward and backward reads up to the start
                // time, so the start time is always the endpoint being processed and the range
                // stays non-reversed.
                if (_forward)
                {
                    timeRange = new AFTimeRange(_startTime, AFTime.MaxValue);
                    endPointMode = AFData.EndPointProcessMode.StartTime;
                }
                else
                {
                    endPointMode = AFData.EndPointProcessMode.EndTime;
                    timeRange = new AFTimeRange(AFTime.MinValue, _startTime);
                }
                // These function trim to the time range and maxCount.
                TrimEventsForInputAttributeValues(unifiedTimes, interpolatedData, timeRange, endPointMode, _isInsideBoundary);

                // Inside's input query fetched two extra values; the range trim drops at most the
                // one before the start, so the count trim drops the rest.
                TrimEventsByMaxCount(unifiedTimes, interpolatedData, _forward, _count);
            }

            // An empty list is returned untrimmed when no input produced any time.
            return unifiedTimes;
        }

        /// <summary>
        /// Values are taken at the merged output times with an empty filter, while the caller's
        /// _includeFilteredValues setting is still passed through.
        /// </summary>
        public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, System.Collections.Generic.List<AFTime> outputTimes, AFDataProvider inputProvider)
        {
            // filter expression isn't applied to calcs.
            return inputProvider.GetDataForAttribute(attribute).InterpolatedValuesAtTimesInternal(caller, outputTimes, null, "", _includeFilteredValues, inputProvider);
        }

        #endregion

        #region QuerySourceDataReference

        /// <summary>
        /// Source retrieval passes null for the input attributes, input values and input times that
        /// the calculation variant supplies.
        /// </summary>
        protected override AFValues ExecuteQueryForSource(AFDataReference dataReference)
        {
            return dataReference.RecordedValuesByCount(_startTime, _count, _forward, _boundaryType, _filterExpression, _includeFilteredValues, null, null, null);
        }

        protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, System.Collections.Generic.List<AFTime> inputTimes)
        {
            return dataReference.RecordedValuesByCount(_startTime, _count, _forward, _boundaryType, _filterExpression, _includeFilteredValues, inputAttributes, inputValuesArray, inputTimes);
        }

        protected override System.Threading.Tasks.Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken)
        {
            return dataReference.RecordedValuesByCountAsync(_startTime, _count, _forward, _boundaryType, _filterExpression, _includeFilteredValues, null, null, null, cancellationToken);
        }

        protected override System.Threading.Tasks.Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, System.Collections.Generic.List<AFTime> inputTimes, CancellationToken cancellationToken)
        {
            return dataReference.RecordedValuesByCountAsync(_startTime, _count, _forward, _boundaryType, _filterExpression, _includeFilteredValues, inputAttributes, inputValuesArray, inputTimes, cancellationToken);
        }

        /// <summary>
        /// Reverses when exactly one of two conditions holds. For example, a backward input query
        /// feeding non-reversed calculation output gives true XOR false, so the values are
        /// reversed. A backward input query feeding reversed output gives true XOR true, so the
        /// order is left as is.
        /// </summary>
        protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
        {
            // The last retrieval mode (now a count of 1) is used to get the first value, so just re-reverse always.
            // AtOrBefore is used for forwards ByCount queries and AtOrAfter is used for Backwards ByCount.
            if ((_isInputQuery && _isTimeRangeReversed) ^ areCalcOutputTimesReversed)
            {
                values.Reverse();
            }
        }

        /// <summary>
        /// Static attributes get no filter expression, only the start, count, direction, boundary
        /// and desired unit.
        /// </summary>
        protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
        {
            return attribute.GetInternalAFValuesRecordedByCount(_startTime, _count, _forward, _boundaryType, desiredUOM);
        }
        #endregion

        #region IVersionedCoreQuery<AFValues>
        protected override IDataQuery<AFValues> VersionedQuery
        {
            get
            {
                // A new wrapper is created on each access and holds a reference back to this
                // query.
                return new VersionedRecordedValuesByCountQuery(this);
            }
        }

        /// <summary>
        /// Versioning query for RecordedValuesByCount. We implemented here, because it is slightly different than the standard MultipleValuesQuery versioning code,
        /// of combining 2 partitions versus shrinking the result.
        /// </summary>
        class VersionedRecordedValuesByCountQuery : VersionedMultipleValueQuery
        {
            readonly RecordedValuesByCountQuery _query;

            public VersionedRecordedValuesByCountQuery(RecordedValuesByCountQuery query)
            {
                _query = query;
            }

            protected override MultipleValuesQuery Query
            {
                get { return _query; }
            }

            protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider)
            {
                // Need the Time Range AFData function instead of ByCount AFData function since we are splitting on time ranges, not by count on each partition
                AFTimeRange timeRange = _query.TimeRangeToPartition;

                // Partitions are split by time range, so the count and direction are passed to the
                // partitioned recorded-values call so that the combined result can be limited.
                return attribute.Data.PartitionedRecordedValues(timeRange, _query._boundaryType, desiredUOM, _query._filterExpression, _query._includeFilteredValues, dataProvider, _query._count, true, _query._forward);
            }
        }
        #endregion

        #region Calculation Input
        protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            // A query that is already the widened input query returns itself, so the count is
            // never expanded twice.
            if (_isInputQuery)
            {
                return this;
            }

            // Reuses the widened query built on an earlier call.
            if (_inputQuery != null)
            {
                return _inputQuery;
            }

            // Potentially expand to get the endpoint values when needed.
            if (_isInsideBoundary && _count <= int.MaxValue - 2)
            {
                // Inside is fetched as Outside with two extra values so that points beyond the
                // requested ones are available. For example, count 10 becomes 12 Outside values,
                // and the trimming in GenerateOutputTimesAndInterpolatedData later cuts the result
                // back to 10.
                _inputQuery = new RecordedValuesByCountQuery(_startTime, _count + 2, _forward, AFBoundaryType.Outside, "", _includeFilteredValues, true);
            }
            else
            {
                // Other boundaries keep their type and fetch one extra value, so count 10 becomes
                // 11. The filter is empty because filters are not applied to calculation inputs.
                _inputQuery = new RecordedValuesByCountQuery(_startTime, (_count < int.MaxValue) ? _count + 1 : _count, _forward, _boundaryType, "", _includeFilteredValues, true);
            }

            return _inputQuery;
        }
        #endregion

        #region Cache
        /// <summary>
        /// The cache lookup is keyed only on start time, count, direction and boundary type; a hit
        /// is converted to desiredUOM before it is handed back.
        /// </summary>
        protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
        {
            AFValues retVal;
            if (data.TryGetRecordedValuesByCountFromCache(_startTime, _count, _forward, _boundaryType, out retVal))
            {
                data.ConvertCacheValues(retVal, desiredUOM, true);
                cachedValues = retVal;
                return true;
            }
            else
            {
                // A miss leaves the out value null and returns false, letting the caller fall back
                // to a real retrieval.
                cachedValues = null;
                return false;
            }
        }

        #endregion

    }
}
