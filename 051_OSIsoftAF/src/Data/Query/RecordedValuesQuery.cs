using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Query
{
    internal class RecordedValuesQuery : MultipleValuesQuery
    {
        #region Fields

        readonly AFTimeRange _timeRange;
        readonly AFBoundaryType _boundaryType;
        readonly int _maxCount;
        readonly bool _hasMaxCount;

        readonly string _filterExpression;
        readonly bool _includeFilteredValues;

        readonly bool _isTimeRangeReversed;

        RecordedValuesQuery _inputQuery;
        #endregion

        public RecordedValuesQuery(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount)
            : this(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount, false)
        { }

        private RecordedValuesQuery(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount, bool isInputQuery)
        {
            // Convert oversized count to maximum count to be nice.
            if (maxCount > 1000000000)
            {
                maxCount = 1000000000;
            }

            _timeRange = timeRange;
            _isTimeRangeReversed = _timeRange.StartTime > _timeRange.EndTime;

            _filterExpression = filterExpression;
            _includeFilteredValues = includeFilteredValues;

            _boundaryType = boundaryType;
            _maxCount = maxCount;
            _hasMaxCount = maxCount > 0;
            
            // Note that this saves allocation if _inputQuery is actually needed.
            if (isInputQuery)
            {
                // An input query points at itself, which is what IsInputQuery tests and what saves
                // building a second instance.
                _inputQuery = this;
            }
        }

        #region Query Definition

        // Raw Query
        protected override string MethodName
        {
            get { return "RecordedValues"; }
        }

        protected override object[] GetMethodParameters()
        {
            return new object[] { _timeRange, _boundaryType, null, _filterExpression, _includeFilteredValues, _maxCount };
        }

        // Bulk Version of Query
        protected override string BulkMethodName
        {
            get { return "ListGetRecordedValues"; }
        }

        protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PI.PIPagingConfiguration pagingConfig)
        {
            return new object[] { attributes, _timeRange, _boundaryType, _filterExpression, _includeFilteredValues, _maxCount, pagingConfig, null };
        }

        // Common Definition
        protected override int UomParameterIndex
        {
            get { return 2; }
        }


        public override AFTimeRange TimeRangeToPartition
        {
            get { return _timeRange; }
        }

        public bool IsInputQuery
        {
            get
            {
                return this == _inputQuery;
            }
        }

        public override AFDataMethods QueryDataMethod
        {
            get { return AFDataMethods.RecordedValues; }
        }

        public override AFTime ErrorTimeStamp
        {
            get { return (_isTimeRangeReversed) ? _timeRange.EndTime : _timeRange.StartTime; }
        }
        #endregion

        #region Calc Context

        // Note that this code path is used by all non-aligned calcs.
        public override List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData,
                                                    out AFValues[] interpolatedData, out bool isOrderReversed)
        {
            AFTimeRange localTimeRange;

            if (_isTimeRangeReversed)
            {
                // Trimming and alignment always work on a forward range; output order is restored
                // through isOrderReversed.
                localTimeRange = new AFTimeRange(_timeRange.EndTime, _timeRange.StartTime);
            }
            else
            {
                localTimeRange = _timeRange;
            }

            isOrderReversed = _isTimeRangeReversed;

            // Move the last values to the end time to be the "now" value.
            if (_boundaryType == AFBoundaryType.Outside)
            {
                AlignNowBoundariesForLastValues(unalignedData, localTimeRange.EndTime);
            }

            List<AFTime> unifiedTimes = GenerateRecordedTimes(unalignedData, out interpolatedData);

            if (unifiedTimes.Count > 0)
            {
                // Interpolated results normally fall outside time range (that's the whole point)
                if (_boundaryType != AFBoundaryType.Interpolated)
                {
                    TrimEventsForInputAttributeValues(unifiedTimes, interpolatedData, localTimeRange, AFData.EndPointProcessMode.Both, _boundaryType == AFBoundaryType.Inside);
                }

                if (_hasMaxCount)
                {
                    // The count is applied in query direction, so a reversed range keeps the
                    // latest values.
                    TrimEventsByMaxCount(unifiedTimes, interpolatedData, !_isTimeRangeReversed, _maxCount);
                }
            }

            // This is because the unreversed values are not used in subsequent calcs, so no matter what, result should be the reversed order as needed.
            return unifiedTimes;
        }

        public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider)
        {
            // We don't need the unreversed values as inputs for anything else, so we don't bother storing it.

            // filter expression isn't applied to calcs.
            return inputProvider.GetDataForAttribute(attribute).InterpolatedValuesAtTimesInternal(caller, outputTimes, null, "", _includeFilteredValues, inputProvider);
        }

        RecordedValuesQuery InputQuery
        {
            get
            {
                if (_inputQuery == null)
                {
                    // Inside does not have the proper count needed to get data at the Start time. This is because it's either querying (Inside-size) values or (Inside-Size - 1)
                    // which means if the value exists, it's dropped one of the sides (inside). Fortunately, if we don't have count, we didn't care about this extra value.
                    // Convert from Inside to Outside if only querying on inputs (also makes caching work).
                    AFBoundaryType boundaryType = (AFBoundaryType.Interpolated == _boundaryType)
                                                    ? AFBoundaryType.Interpolated
                                                    : AFBoundaryType.Outside;

                    // Subtract one from MaxCount. Note this is different from RecordedValuesByCount, which adds one to the count.
                    // Instead we need the input value that just beats the start time so we don't use the future value. So given maxCount,
                    // you will get one value (at or just before the beginning time, if you add one, you get whatever value is the count +1 value in the data store.
                    // For Inside (which we convert to Outside), we do not want to get the endpoints, so we add 2.
                    int maxCount = _maxCount;
                    // Adds two only for Inside with a limit set, and the guard prevents overflow;
                    // otherwise the limit stays, and zero remains unlimited.
                    if (_boundaryType == AFBoundaryType.Inside && _hasMaxCount && _maxCount <= int.MaxValue - 2)
                    {
                        maxCount = _maxCount + 2;
                    }

                    _inputQuery = new RecordedValuesQuery(_timeRange, boundaryType, "", _includeFilteredValues, maxCount, true);
                }

                return _inputQuery;
            }
        }
        #endregion

        #region IVersionedCoreQuery<AFValues>
        protected override IDataQuery<AFValues> VersionedQuery
        {
            get
            {
                return new VersionedRecordedValuesQuery(this);
            }
        }

        class VersionedRecordedValuesQuery : VersionedMultipleValueQuery
        {
            readonly RecordedValuesQuery _recordedValuesQuery;
            public VersionedRecordedValuesQuery(RecordedValuesQuery recordedValuesQuery)
            {
                _recordedValuesQuery = recordedValuesQuery;
            }

            protected override MultipleValuesQuery Query
            {
                get { return _recordedValuesQuery; }
            }

            protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider)
            {
                // Versioning the attributes and ignoring the result is important for Paging.
                return attribute.Data.RecordedValuesInternalWithCacheCheck(AFDataCaller<AFValues>.Sync, _recordedValuesQuery._timeRange, _recordedValuesQuery._boundaryType, desiredUOM,
                                                              _recordedValuesQuery._filterExpression, _recordedValuesQuery._includeFilteredValues, dataProvider, _recordedValuesQuery._maxCount, true);
            }
        }

        #endregion

        #region QuerySourceDataReference

        protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
        {
            AFValues retVal;
            // IsInputQuery is passed so cached input queries are matched separately from user
            // queries.
            if (data.TryGetRecordedValuesFromCache(_timeRange, _boundaryType, false, out retVal, IsInputQuery))
            {
                data.ConvertCacheValues(retVal, desiredUOM, true);
                cachedValues = retVal;
                return true;
            }
            else
            {
                cachedValues = null;
                return false;
            }
        }

        protected override AFValues ExecuteQueryForSource(AFDataReference dataReference)
        {
            return dataReference.RecordedValues(_timeRange, _boundaryType, _filterExpression, _includeFilteredValues, null, null, null, _maxCount);
        }

        protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
        {
            // Exclusive or, like the by-count query: reverse when only one of input-and-reversed
            // or reversed calc output holds.
            if ((IsInputQuery && _isTimeRangeReversed) ^ areCalcOutputTimesReversed)
            {
                values.Reverse();
            }
        }

        protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes)
        {
            return dataReference.RecordedValues(_timeRange, _boundaryType, _filterExpression, _includeFilteredValues, inputAttributes, inputValuesArray, inputTimes, _maxCount);
        }

        protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
        {
            // This call passes no filter or max count, so static attributes are not limited by
            // them.
            return attribute.GetInternalAFValuesRecorded(_timeRange, _boundaryType, desiredUOM);
        }

        protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            return InputQuery;
        }

        protected override Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken)
        {
            return dataReference.RecordedValuesAsync(_timeRange, _boundaryType, _filterExpression, _includeFilteredValues, null, null, null, _maxCount, cancellationToken);
        }

        protected override Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken)
        {
            return dataReference.RecordedValuesAsync(_timeRange, _boundaryType, _filterExpression, _includeFilteredValues, inputAttributes, inputValuesArray, inputTimes, _maxCount, cancellationToken);
        }
        #endregion
    }
}
