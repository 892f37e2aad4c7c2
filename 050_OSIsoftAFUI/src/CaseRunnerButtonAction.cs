using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Describes what a click on the CaseRunner form does.
    /// </summary>
    [Serializable]
    internal enum CaseRunnerButtonAction
    {
        /// <summary>
        /// Stop is 0 and so is the default value.
        /// </summary>
        Stop,
        OK,
        Failed,
        AlreadyRan,
    }
}
