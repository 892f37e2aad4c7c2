/*
 * Bulking visitor that partitions attribute contexts by their event frame's time range and reads
 * each source value within that range. Contexts without a frame fall back to the base grouping.
 * TimeRangePartitions then flattens the per-range groupings for callers, pairing each bulk
 * grouping with its range.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.Time;
using System.Collections.Generic;


namespace OSIsoft.AF.Data
{
    internal sealed class InputBulkingForEventFrameVisitor : InputBulkingVisitor<AttributeForEventFrame>
    {
        /// <summary>
        /// Created on first use. It holds one entry per distinct time range, in first-seen order,
        /// and is searched linearly.
        /// </summary>
        List<KeyValuePair<AFTimeRange, GroupingSet>> _timeContextGroupings;

        public InputBulkingForEventFrameVisitor(SingleValueQuery query) : base(query)
        {
        }

        public IEnumerable<KeyValuePair<AFTimeRange, BulkGrouping>> TimeRangePartitions
        {
            get
            {
                // Empty until a context with an event frame has been grouped; groupings from the
                // base class are never listed here.
                if (_timeContextGroupings == null)
                {
                    yield break;
                }

                foreach (var group in _timeContextGroupings)
                {
                    foreach (var bulking in group.Value.BulkGroupings)
                    {
                        yield return new KeyValuePair<AFTimeRange, BulkGrouping>(group.Key, bulking);
                    }
                }
            }
        }

        protected override GroupingSet GetGrouping(AttributeForEventFrame context)
        {
            if (context.EventFrame == null)
            {
                return base.GetGrouping(context);
            }

            var timeContext = context.EventFrame.TimeRange;

            if (_timeContextGroupings == null)
            {
                _timeContextGroupings = new List<KeyValuePair<AFTimeRange, GroupingSet>>();
            }
            else
            {
                foreach (var grouping in _timeContextGroupings)
                {
                    // Frames with equal time ranges share one grouping set, so two frames spanning
                    // the same hour are bulked together.
                    if (grouping.Key == timeContext)
                    {
                        return grouping.Value;
                    }
                }
            }

            var groupingSet = new GroupingSet();
            _timeContextGroupings.Add(new KeyValuePair<AFTimeRange, GroupingSet>(timeContext, groupingSet));
            return groupingSet;
        }

        protected override AFValue QuerySource(AttributeForEventFrame context, AFDataReference dataReference)
        {
            if (dataReference == null)
            {
                return null;
            }

            // Without an event frame, the time context passed on is null.
            object timeContext = context.EventFrame?.TimeRange;
            timeContext = dataReference.DetermineTimeContext(analysis: null, timeContext: timeContext);
            return dataReference.GetValue(usePlugInTimeout: null, context: timeContext);
        }
    }
}
