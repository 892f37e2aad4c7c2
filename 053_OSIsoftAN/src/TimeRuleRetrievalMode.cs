using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    /// <summary>
    /// Specify the retrieval mode of a <see cref="AFTimeRule"/>
    /// </summary>
    internal enum TimeRuleRetrievalMode
    {
        /// <summary>
        /// The time stamp of the result is before the passed in TimeStamp.
        /// </summary>
        Before,

        /// <summary>
        /// The time stamp of the result is at or before the passed in TimeStamp.
        /// </summary>
        AtOrBefore,
    }
}
