using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Single Calculation (analysis configuration)
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063")]
    internal interface IANStateCalculation
    {
        /// <summary>
        /// Identifier for the calculation (typically the AF Analysis ID).
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// The name of the calculation.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The analysis verifier
        /// </summary>
        ANAnalysisVerifier AnalysisVerifier { get; }

        /// <summary>
        /// True if this calculation supports automatic recalculation with out intervention.
        /// </summary>
        bool SupportsAutoRecalculation { get; }

        /// <summary>
        /// The outputs that were resolved for the associated analysis.
        /// </summary>
        IList<AFAnalysisRuleResolvedOutput> ResolvedOutputs { get; }

        /// <summary>
        /// The inputs that were resolved for the associated analysis.
        /// </summary>
        IList<AFAnalysisRuleResolvedInput> ResolvedInputs { get; }

        /// <summary>
        /// The output time context of the resolved outputs.
        /// </summary>
        ANTimeContext OutputTimeContext { get; }

        /// <summary>
        /// The last execution time saved for this analysis.
        /// </summary>
        AFTime LastExecutionTime { get; }

        /// <summary>
        /// The start time of the analysis
        /// </summary>
        AFTime AnalysisStartTime { get; }

        /// <summary>
        /// Get all data inputs to this calculation.
        /// </summary>
        /// <remarks>
        /// The result contains no duplicates.
        /// </remarks>
        /// <returns>A collection of data inputs</returns>
        IEnumerable<AFAttribute> GetInputs();

        /// <summary>
        /// Get all data inputs that can trigger this calculation.
        /// </summary>
        /// <remarks>
        /// The result contains no duplicates.
        /// </remarks>
        /// <returns>The inputs which can trigger this analysis</returns>
        IEnumerable<AFAttribute> GetTriggeringInputs();

        /// <summary>
        /// Get a collection of candiadate inputs.  These are the candidate input configurations which can be used when filling the outputs.
        /// </summary>
        /// <returns>The collection of candidate inputs.</returns>
        ICollection<ANInputAttributeInfo> GetCandidateInputs();

        /// <summary>
        /// Get all data outputs of this calculation.
        /// </summary>
        /// <remarks>
        /// The result contains no duplicates.
        /// </remarks>
        /// <returns>The outputs</returns>
        IEnumerable<AFAttribute> GetOutputs();

        /// <summary>
        /// Gets the time rule.
        /// </summary>
        /// <returns>The applicable <see cref="AFTimeRule"/></returns>
        AFTimeRule GetTimeRule();

        /// <summary>
        /// Called when a warning occurs.  If its the first time the warning occurred a timer will be started so that subsequent calls to UpdateWarning can be condensed into a single analysis update.
        /// </summary>
        /// <param name="code">The warning code</param>
        /// <param name="newWarning">The warning.</param>
        void UpdateWarning(int code, ANExceptionWrapper newWarning);

        /// <summary>
        /// Updates the data item (PI reference) cache if there have been any changes.
        /// </summary>
        /// <param name="provider">A data item provider which can retrieve the last data item for a given attribute.</param>
        void UpdateDataItem(IANDataItemProvider provider);
    }
}
