/*
 * Merges two running summaries into one, for double and int values, combining counts,
 * count-weighted averages, extremes and the latest value.
 */
using System;

namespace OSIsoft.AN.WCF
{
    internal static class ANSummaryValueExtensions
    {
        public static ANSummaryValue<double> Add(this ANSummaryValue<double> first, ANSummaryValue<double> second)
        {
            // An empty side contributes nothing, so the other summary is returned as is. When both
            // counts are zero, second is returned.
            if (first.Count == 0L)
            {
                return second;
            }
            if (second.Count == 0L)
            {
                return first;
            }
            long count = first.Count + second.Count;

            // Weighted by count: an average of 2 over 1 sample and 5 over 3 samples give (2 + 15)
            // / 4 = 4.25. LastValue comes from second, so argument order matters.
            double newAvg = ((first.Average * first.Count) + (second.Average * second.Count)) / count;
            double newMax = Math.Max(first.Maximum, second.Maximum);
            double newMin = Math.Min(first.Minimum, second.Minimum);

            return new ANSummaryValue<double>(second.LastValue, newAvg, newMax, newMin, count);
        }

        public static ANSummaryValue<int> Add(this ANSummaryValue<int> first, ANSummaryValue<int> second)
        {
            if (first.Count == 0L)
            {
                return second;
            }
            if (second.Count == 0L)
            {
                return first;
            }
            long count = first.Count + second.Count;

            // The integer average is rounded away from zero: 2 over 1 sample and 3 over 1 sample
            // give 2.5, stored as 3.
            int newAvg = (int)Math.Round((double)((first.Average * first.Count) + (second.Average * second.Count)) / count, MidpointRounding.AwayFromZero);
            int newMax = Math.Max(first.Maximum, second.Maximum);
            int newMin = Math.Min(first.Minimum, second.Minimum);

            return new ANSummaryValue<int>(second.LastValue, newAvg, newMax, newMin, count);
        }
    }
}
