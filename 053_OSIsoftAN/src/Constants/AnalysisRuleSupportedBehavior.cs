using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// The rule behaviors the analysis engine tests for, under the names it uses.
    /// </summary>
    internal static class AnalysisRuleSupportedBehavior
    {
        /// <summary>
        /// The rule keeps state from one evaluation to the next (state passing).
        /// </summary>
        public const AFAnalysisRuleBehaviors Stateful = AFAnalysisRuleBehaviors.SupportsStatePassing;

        /// <summary>
        /// The rule's output stays correct when evaluations are skipped.
        /// </summary>
        public const AFAnalysisRuleBehaviors SkipEvaluations = AFAnalysisRuleBehaviors.OutputCorrectAfterSkipping;
    }
}
