/*
 * Count and Total always return a Double, while the other statistics use the Try pattern,
 * reporting through the bool whether the out value holds a result.
 */
using System;

namespace OSIsoft.AF.Data.Aggregate
{
    interface ISummarizer
    {
        Boolean TryGetError(out Exception error);

        Double Count { get; }
        Double Total { get; }
        Boolean TryGetAverage(out Double value);
        Boolean TryGetStandardDeviation(out Double value);
        Boolean TryGetPopulationStandardDeviation(out Double value);
        Boolean TryGetPercentGood(out Double value);
    }
}
