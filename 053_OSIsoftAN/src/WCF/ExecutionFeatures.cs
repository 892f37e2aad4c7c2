namespace OSIsoft.AN.WCF
{
    using OSIsoft.AF.Asset;
    using System;

    /// <summary>
    /// Execution feature(s).
    /// </summary>
    /// <see cref="OSIsoft.AF.Asset.AFAnalysisRuleConstants.FeaturesFlagName" />.
    [Flags]
    internal enum ExecutionFeatures
    {
        /// <summary>
        /// No execution features.
        /// </summary>
        None = 0,

        /// <summary>
        /// Make calls to external system
        /// </summary>
        [Obsolete]
        ExternalSystemCalls = 1, // Not used for Analysis Engine

        /// <summary>
        /// Analysis is based on template
        /// </summary>
        FromTemplate = 2,
    }
}
