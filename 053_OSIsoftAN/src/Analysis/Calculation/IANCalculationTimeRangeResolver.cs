using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Resolves the time range used for a calculation. This is not thread safe do not use the instance across threads.
    /// </summary>
    internal interface IANCalculationTimeRangeResolver
    {
        /// <summary>
        /// Computes calculation ranges from events already grouped by input attribute, instead of
        /// from a single time range. Output times are limited by the calculation horizon.
        /// </summary>
        IEnumerable<AFTimeRange> GetCalculationTimeRange(IEnumerable<(ANInputAttributeInfo, IEnumerable<AFTime>)> events, System.Func<AFAttribute, AFData> dataItemProvider, AFTime calculationHorizon);

        /// <summary>
        /// Given an analysis configuration, a time range, and input data items, return the calculation ranges that should be considered for a calculation.
        /// </summary>
        /// <param name="inputs">The input configurations for the analysis</param>
        /// <param name="timeRange">The time range being evaluated</param>
        /// <param name="dataItemProvider">A provider for data items used in the analysis</param>
        /// <param name="calculationHorizon">The max allowable time of calculation outputs</param>
        /// <returns></returns>
        IEnumerable<AFTimeRange> GetCalculationTimeRange(
            IEnumerable<ANInputAttributeInfo> inputs, 
            AFTimeRange timeRange, 
            System.Func<AFAttribute, AFData> dataItemProvider, 
            AFTime calculationHorizon);
    }
}
