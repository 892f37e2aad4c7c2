using System;
using OSIsoft.PIDataServices.DataAccess;

namespace OSIsoft.PISymbols.DataAccess
{
    public static class EventDataSetUtilities<TSet, TEvent>
        where TSet : EventDataSetBase<TEvent>
        where TEvent : class, IEventData
    {
        /// <summary>
        /// Implements PI Coresight's auto-range algorithm
        /// </summary>
        /// <param name="set">An event data set</param>
        /// <param name="logarithmic">If the scale is logarithmic, then range must only consider and return positive values</param>
        /// <param name="startTime">The start time of the time range, used to include a value at the start of the range in the auto-range calculation</param>
        /// <param name="endTime">The end time of the time range, used to include a value at the end of the range in the auto-range calculation</param>
        /// <param name="minValue">The returned minimum value of the auto-ranged values (returns Double.MaxValue if no auto-ranged values are found)</param>
        /// <param name="maxValue">The returned maximum value of the auto-ranged values (returns Double.MinValue if no auto-ranged values are found)</param>
        /// <returns>True is event data is found</returns>
        public static bool AutoRange(TSet set, bool logarithmic, double startTime, double endTime, out double minValue, out double maxValue)
        {
            // These sentinels mean "nothing found". IsValidMinMax rejects Double.MinValue and
            // Double.MaxValue, so a real reading can never equal one of them.
            minValue = Double.MaxValue;
            maxValue = Double.MinValue;

            IEventData ev = null;

            // Retrieve the start event and check for inclusion
            if (!set.Stepped)
                ev = (IEventData)set.Interpolate(startTime, InterpolateModes.Interpolated);
            else
            {
                // Stepped data uses the stored event at startTime instead of interpolating. A
                // negative index means there is no event, so nothing is added.
                int index = set.FindEventDataIndex(startTime);
                if (index >= 0)
                    ev = (IEventData)set[index];
            }
            if (ev != null && ev.IsGood && IsValidMinMax(ev.Value))
            {
                // On a logarithmic scale, zero and negative values are skipped because they have
                // no logarithm.
                if (!logarithmic || (logarithmic && ev.Value > 0))
                {
                    minValue = Math.Min(minValue, ev.Value);
                    maxValue = Math.Max(maxValue, ev.Value);
                }
            }

            // Reset so the start event is not counted again if the end lookup finds nothing.
            ev = null;

            // Retrieve the end event and check for inclusion
            if (!set.Stepped)
                ev = (IEventData)set.Interpolate(endTime, InterpolateModes.Interpolated);
            else
            {
                int index = set.FindEventDataIndex(endTime);
                if (index >= 0)
                    ev = (IEventData)set[index];
            }
            if ( ev != null && ev.IsGood && IsValidMinMax(ev.Value))
            {
                if (!logarithmic || (logarithmic && ev.Value > 0))
                {
                    minValue = Math.Min(minValue, ev.Value);
                    maxValue = Math.Max(maxValue, ev.Value);
                }
            }

            // Check all events in guarantee to the range bounded by [startTime, endTime]
            foreach (TEvent e in set)
            {
                IEventData v = (IEventData)e;
                // Both bounds are inclusive. A boundary event may be counted twice, which does not
                // change a min or max.
                if (v.IsGood && v.Time >= startTime && v.Time <= endTime &&
                    IsValidMinMax(v.Value))
                {
                    if (!logarithmic || (logarithmic && v.Value > 0))
                    {
                        minValue = Math.Min(minValue, v.Value);
                        maxValue = Math.Max(maxValue, v.Value);
                    }
                }
            }

            // True only when at least one value passed every filter. Otherwise the sentinels come
            // back unchanged.
            return (minValue != Double.MaxValue && maxValue != Double.MinValue);
        }

        /// <summary>
        /// Excludes NaN, infinities and the extreme doubles, which would stretch or break the
        /// range.
        /// </summary>
        private static bool IsValidMinMax(double value)
        {
            return !Double.IsInfinity(value) && !Double.IsNaN(value) &&
                    value != Double.MinValue && value != Double.MaxValue;
        }
    }
}
