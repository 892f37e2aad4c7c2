namespace OSIsoft.AN
{
    /// <summary>
    /// This enumeration defines the set of enumeration values used to indicate
    /// the mode for retrieving the time rule value.
    /// </summary>
    internal enum TimeRuleRetrievalMode : int
    {
        /// <summary>
        /// This enumeration value is supplied to indicate that the most recent
        /// strictly past <c>AFTime</c> relative to the given time stamp is to
        /// be retrieved. Should no such time exist, an invalid time is returned.
        /// </summary>
        Before = 0,

        /// <summary>
        /// This enumeration value is supplied to indicate that the most recent
        /// <c>AFTime</c> at or strictly prior to the given time stamp is to
        /// be retrieved. Should no such time exist, an invalid time is returned.
        /// </summary>
        AtOrBefore = 1
    }
}
