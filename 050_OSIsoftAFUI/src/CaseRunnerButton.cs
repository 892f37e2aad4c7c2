using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Describes the possible buttons known to the CaseRunner form.
    /// </summary>
    [Serializable]
    public enum CaseRunnerButton
    {
        /// <summary>
        /// Unknown button
        /// </summary>
        Unknown,
        /// <summary>
        /// Collect Elements button
        /// </summary>
        CollectElements,
        /// <summary>
        /// Collect Transfers button
        /// </summary>
        CollectTransfers,
        /// <summary>
        /// Collect Inputs button
        /// </summary>
        CollectInputs,
        /// <summary>
        /// Run button
        /// </summary>
        Run,
        /// <summary>
        /// Publish button
        /// </summary>
        Publish,
    }
}
