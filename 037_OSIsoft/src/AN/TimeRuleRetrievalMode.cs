using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.Constants;

namespace OSIsoft.AN
{
    /// <summary>
    /// Defines the precedence mode to be used when resolving a time.
    /// </summary>
    internal enum TimeRuleRetrievalMode
    {
        /// <summary>
        /// Find the last value which occurred before the given time.
        /// </summary>
        Before,

        /// <summary>
        /// Find the last value which occurred at or before the given time.
        /// </summary>
        AtOrBefore,
    }
}
