/*
 * Lazily yields count times, each from ComputeNextTime on the previous result; start itself is not
 * yielded, and a count of zero yields nothing.
 */
using System.Collections.Generic;

namespace OSIsoft.AF.Time.TimeRule
{
    internal static class PeriodicBehaviorHelper
    {
        internal static IEnumerable<AFTime> ComputeEvaluationTimes(this IPeriodicBehavior behavior, AFTime start, int count)
        {
            AFTime current = start;
            while (count-- > 0)
            {
                current = behavior.ComputeNextTime(current);
                yield return current;
            }
        }
    }
}
