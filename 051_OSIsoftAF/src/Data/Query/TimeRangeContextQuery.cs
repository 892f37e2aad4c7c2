/*
 * Resolves values over a time range: cache lookups and input reads take the whole range, while
 * errors and query time sit at its end. Inputs belonging to an event frame get a query narrowed to
 * the overlap with that frame. NoDataQuery answers every cache lookup with a no-data value at its
 * stored time.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    internal sealed class TimeRangeContextQuery : SingleValueQuery
    {
        private readonly AFTimeRange _timeContext;

        public TimeRangeContextQuery(AFTimeRange timeContext)
        {
            _timeContext = timeContext;
        }

        public override bool IsTimeContextUnspecified => false;

        public override bool IsTimeRange => true;

        public override AFTime? ExplicitTimeStamp => null;

        public override AFTime ErrorTimeStamp => _timeContext.EndTime;

        public override AFTime QueryTime => _timeContext.EndTime;

        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            return inputProvider.TryGetCachedValueForAttribute(attribute, _timeContext, out value);
        }

        public override AFValues GetValueForInputAttributes(AFAttributeList attributes)
        {
            return attributes.GetValue(_timeContext);
        }
        
        public override IDataQuery<AFValue> GetQueryForAttribute(AFAttribute attributeRequestingInput)
        {
            if (attributeRequestingInput?.Element is AFEventFrame eventFrame)
            {
                // This query came from an input that's evaluating at some time within its parent event frame
                var efTimeRange = eventFrame.TimeRange;
                // Example: query 10:00 to 12:00 with frame 10:30 to 11:30 overlaps in exactly the
                // frame, giving an event frame query; a frame 11:00 to 13:00 overlaps in 11:00 to
                // 12:00, which matches neither, giving a new range query.
                var intersection = _timeContext.Intersect(efTimeRange);
                if (intersection == efTimeRange)
                    return new EventFrameContextQuery(efTimeRange);
                if (intersection == _timeContext)
                    return this;
                // An empty overlap yields a query that reports no data instead of reading
                // anything.
                if (intersection == AFTimeRange.Empty)
                    return new NoDataQuery(intersection.EndTime);
                return new TimeRangeContextQuery(intersection);
            }
            return this;
        }

        public override object GetTimeContextForCall(AFDataReferenceContext dataReferenceContexts, bool allowTimeRange)
        {
            return GetTimeContextForCall(_timeContext, dataReferenceContexts, allowTimeRange);
        }
        
        public static object GetTimeContextForCall(AFTimeRange timeRange, AFDataReferenceContext dataReferenceContexts, bool allowTimeRange)
        {
            // A reversed range throws before any context is chosen.
            if (timeRange.StartTime > timeRange.EndTime)
                throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TIMERANGE_START_GREATERTHAN_END, timeRange.StartTime, timeRange.EndTime));

            // Preference order is the whole range when allowed and supported, then the end time
            // when Time is supported, otherwise null; a range ending at MaxValue with only Time
            // support therefore gives null.
            if (allowTimeRange && dataReferenceContexts.HasFlag(AFDataReferenceContext.TimeRange))
            {
                return timeRange;
            }

            if (dataReferenceContexts.HasFlag(AFDataReferenceContext.Time))
            {
                if (timeRange.EndTime < AFTime.MaxValue)
                    return timeRange.EndTime;
                return null;
            }

            return null;
        }
    }
    
    internal sealed class NoDataQuery : NoTimeContextQuery
    {
        private readonly AFTime _noDataTime;

        public NoDataQuery(AFTime noDataTime)
        {
            _noDataTime = noDataTime;
        }

        public override AFTime ErrorTimeStamp => AFTime.MinValue;

        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, OSIsoft.AF.UnitsOfMeasure.UOM desiredUOM, AFDataProvider inputProvider, out AFValue value)
        {
            // Every lookup is reported as a hit, so no data is ever fetched for this query.
            value =  OSIsoft.AF.Asset.AFValue.CreateSystemNoDataFound(attribute, _noDataTime);
            return true;
        }
    }
}
