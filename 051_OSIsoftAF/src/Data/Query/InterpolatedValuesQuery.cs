/*
 * Answers interpolated-value requests at an even interval over a time range, including ranges
 * whose start is later than their end. Create splits the range into interval definitions and
 * returns this class only when there are two or more. With one or none it returns a by-count
 * query. Attributes that support interpolation at given times, cached data and static attributes
 * are served through a lazily built at-times query over the timestamps of all definitions. A data
 * reference is instead queried once per definition, and the results are joined.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Threading.Tasks;
using System.Threading;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Interpolated values over several even interval definitions. Most reflective members of the
    /// base class throw, because values come from the overrides below.
    /// </summary>
    internal class InterpolatedValuesQuery : MultipleValuesQuery
    {
        private readonly AFTimeRange _timeRange;
        private readonly AFTimeSpan _requestedInterval;
        private readonly IList<AFTimeIntervalDefinition> _intervalDefs;
        private readonly string _filterExpression;
        private readonly bool _includeFilteredValues;

        /// <summary>
        /// Both fields start null and are filled on first use by AtTimesQuery and
        /// GetQueryForCalculationInputs, then reused.
        /// </summary>
        private InterpolatedValuesAtTimesQuery _atTimesQuery = null;
        private InterpolatedValuesQuery _inputQuery = null;

        /// <summary>
        /// Private so instances come from Create or from this class itself, always with precomputed
        /// interval definitions.
        /// </summary>
        private InterpolatedValuesQuery(AFTimeRange timeRange, AFTimeSpan requestedInterval, IList<AFTimeIntervalDefinition> intervalDefs, string filterExpression, bool includeFilteredValues)
        {
            _timeRange = timeRange;
            _requestedInterval = requestedInterval;
            _intervalDefs = intervalDefs;
            _filterExpression = filterExpression;
            _includeFilteredValues = includeFilteredValues;
        }

        /// <summary>
        /// Chooses the query type from the number of interval definitions the interval yields over
        /// the range.
        /// </summary>
        public static MultipleValuesQuery Create(AFTimeRange timeRange, AFTimeSpan interval, string filterExpression, bool includeFilteredValues)
        {
            IList<AFTimeIntervalDefinition> intervalDefs = interval.GetEvenTimeIntervalDefinitions(timeRange);
            if (intervalDefs.Count == 1)
            {
                // delegate to InterpolatedValuesByCountQuery if single interval
                AFTimeRange range = (timeRange.StartTime > timeRange.EndTime) ? new AFTimeRange(intervalDefs[0].Range.EndTime, intervalDefs[0].Range.StartTime) : intervalDefs[0].Range;
                // A definition of N intervals has N+1 points, so 4 intervals over one hour request
                // 5 values. For a reversed range, the definition's range is flipped so the
                // by-count query keeps the caller's direction.
                return new InterpolatedValuesByCountQuery(range, intervalDefs[0].NumberOfIntervals + 1, filterExpression, includeFilteredValues);
            }
            else if (intervalDefs.Count > 1)
            {
                return new InterpolatedValuesQuery(timeRange, interval, intervalDefs, filterExpression, includeFilteredValues);
            }
            else
            {
                // With no definitions, the request falls back to two values at the range's start
                // and end.
                return new InterpolatedValuesByCountQuery(timeRange, 2, filterExpression, includeFilteredValues);
            }  
        }

        private bool IsReversed
        {
            get
            {
                return _timeRange.StartTime > _timeRange.EndTime;
            }
        }

        private InterpolatedValuesAtTimesQuery AtTimesQuery
        {
            get
            {
                if (_atTimesQuery == null)
                {
                    // Timestamps of all definitions; they are reversed for a backwards range and
                    // cached with the at-times query.
                    var timestamps = AFData.IntervalDefinitionsToTimestamps(_intervalDefs);
                    if (this.IsReversed)
                    {
                        timestamps.Reverse();
                    }
                    _atTimesQuery = new InterpolatedValuesAtTimesQuery(timestamps, _filterExpression, _includeFilteredValues);
                }
                return _atTimesQuery;
            }
        }

        public override AFTime ErrorTimeStamp
        {
            get { return _timeRange.StartTime; }
        }

        /// <summary>
        /// This member, MethodName, GetMethodParameters, GetBulkMethodParameters and
        /// UomParameterIndex throw NotSupportedException, because this query is not run through a
        /// named data reference method.
        /// </summary>
        protected override string BulkMethodName
        {
            get { throw new NotSupportedException(); }
        }

        public override AFDataMethods QueryDataMethod
        {
            get { return AFDataMethods.InterpolatedValues; }
        }

        protected override string MethodName
        {
            get { throw new NotSupportedException(); }
        }

        protected override object[] GetMethodParameters()
        {
            throw new System.NotSupportedException();
        }

        public override AFTimeRange TimeRangeToPartition
        {
            get { return _timeRange; }
        }

        protected override object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
        {
            throw new NotSupportedException();
        }

        protected override int UomParameterIndex
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Ignores the attribute and output times and returns an empty collection through the
        /// caller.
        /// </summary>
        public override T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider)
        {
            return caller.Wrap(new AFValues());
        }

        protected override IDataQuery<AFValues> VersionedQuery
        {
            get { return new VersionedInterpolatedValuesQuery(this); }
        }

        /// <summary>
        /// Output times are a fresh copy of the at-times timestamps, so callers can change the list
        /// without touching the cached query. Each input series is interpolated onto those times in
        /// input order.
        /// </summary>
        public override List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData, out AFValues[] interpolatedData, out bool isOrderReversed)
        {
            List<AFTime> calcOutputTimes = new List<AFTime>(this.AtTimesQuery.Times);
            interpolatedData = new AFValues[unalignedData.Count];
            for (int ndx = 0; ndx < interpolatedData.Length; ndx++)
            {
                interpolatedData[ndx] = InterpolateCallError(unalignedData[ndx], calcOutputTimes);
            }
            isOrderReversed = _timeRange.StartTime > _timeRange.EndTime;
            return calcOutputTimes;
        }

        /// <summary>
        /// Attributes that support interpolation at given times get the cached at-times query; all
        /// others use this query.
        /// </summary>
        protected override IDataQuery<AFValues> GetQueryForAttribute(AFAttribute attribute)
        {
            if (attribute.IsSupportedDataMethod(AFDataMethods.InterpolatedValuesAtTimes))
            {
                return this.AtTimesQuery;
            }
            return this;
        }

        /// <summary>
        /// A filtered request feeds calculations from a second query built with no filter and
        /// includeFilteredValues false. It reuses the same range and definitions, so the inputs are
        /// unfiltered. An unfiltered request reuses this instance.
        /// </summary>
        protected override IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            if (_inputQuery == null)
            {
                if (String.IsNullOrEmpty(_filterExpression))
                {
                    _inputQuery = this;
                }
                else
                {
                    // Need to return unfiltered values
                    _inputQuery = new InterpolatedValuesQuery(_timeRange, _requestedInterval, _intervalDefs, null, false);
                }
            }
            return _inputQuery;
        }

        protected override bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues)
        {
            AFValues cachedRecordedValues;
        
            // Gets recorded values covering the range, with values just outside the boundaries, so
            // interpolation at the range edges has neighbours on both sides.
            if (data.TryGetRecordedValuesFromCache(_timeRange, AFBoundaryType.Outside, true, out cachedRecordedValues, true))
            {
                bool reverseOrder = _timeRange.StartTime > _timeRange.EndTime;
                // For a backwards range, the recorded values are reversed before interpolation at
                // the at-times timestamps. The interpolated result is reversed again after unit
                // conversion.
                if (reverseOrder)
                {
                    cachedRecordedValues.Reverse();
                }
                AFValues cachedInterpolatedValues = cachedRecordedValues.InterpolatedValuesAtTimes(this.AtTimesQuery.Times);
                data.ConvertCacheValues(cachedInterpolatedValues, desiredUOM, true);
                if (reverseOrder)
                {
                    cachedInterpolatedValues.Reverse();
                }
                cachedValues = cachedInterpolatedValues;
                return true;
            }
            cachedValues = null;
            return false;
        }
        
        /// <summary>
        /// Static attributes are evaluated at the same timestamps as the at-times query, in the
        /// requested unit.
        /// </summary>
        protected override AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
        {
            return attribute.GetInternalAFValuesAtTimes(this.AtTimesQuery.Times, desiredUOM);
        }

        /// <summary>
        /// Reverses only for a backwards range; the areCalcOutputTimesReversed argument is not
        /// consulted.
        /// </summary>
        protected override void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
        {
            if (this.IsReversed)
            {
                values.Reverse();
            }
        }

        /// <summary>
        /// Issues one by-count interpolation per definition, each with NumberOfIntervals+1 points,
        /// and appends the results in definition order. For example, two definitions of 3 intervals
        /// each give 4 + 4 = 8 values.
        /// </summary>
        protected override AFValues ExecuteQueryForSource(AFDataReference dataReference)
        {
            AFValues results = new AFValues();
            foreach (AFTimeIntervalDefinition intervalDef in _intervalDefs)
            {
                var interpolatedValuesQuery = dataReference.InterpolatedValuesByCount(intervalDef.Range, intervalDef.NumberOfIntervals + 1, _filterExpression, _includeFilteredValues, null, null);
                results.AddRange(interpolatedValuesQuery);
            }
            return results;
        }

        /// <summary>
        /// Same per-definition loop as ExecuteQueryForSource, awaiting each request in turn rather
        /// than running them in parallel.
        /// </summary>
        protected override async Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken)
        {
            AFValues results = new AFValues();
            foreach (AFTimeIntervalDefinition intervalDef in this._intervalDefs)
            {
                var interpolatedValuesQuery = await dataReference.InterpolatedValuesByCountAsync(intervalDef.Range, intervalDef.NumberOfIntervals + 1, this._filterExpression, this._includeFilteredValues, null, null, cancellationToken).ConfigureAwait(false);
                results.AddRange(interpolatedValuesQuery);
            }
            return results;
        }

        /// <summary>
        /// Calculation paths are not supported by this query and throw NotSupportedException in
        /// both forms.
        /// </summary>
        protected override AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes)
        {
            throw new NotSupportedException();
        }

        protected override Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Versioned wrapper that re-runs the request through AFData with the outer query's private
        /// fields.
        /// </summary>
        class VersionedInterpolatedValuesQuery : VersionedMultipleValueQuery
        {
            private readonly InterpolatedValuesQuery _query;

            public VersionedInterpolatedValuesQuery(InterpolatedValuesQuery query)
            {
                this._query = query;
            }

            protected override MultipleValuesQuery Query
            {
                get { return this._query; }
            }

            protected override AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider)
            {
                // Passes the original range and requested interval, not the precomputed
                // definitions, together with the unit, filter settings and data provider.
                return attribute.Data.InterpolatedValuesInternal<AFValues>(AFDataCaller<AFValues>.Sync, this._query._timeRange, this._query._requestedInterval, desiredUOM, this._query._filterExpression, this._query._includeFilteredValues, dataProvider);
            }
        }
    }
}
