namespace OSIsoft.AF.Search
{
    /// <summary>
    /// Types of updates that may occur to a subscribed search.
    /// </summary>
    public enum AFSearchUpdateType
    {
        /// <summary>
        /// A new match was found to a subscribed search.
        /// </summary>
        Add,
        /// <summary>
        /// A match was removed from a subscribed search.
        /// </summary>
        Remove,
        /// <summary>
        /// Subscribed search match was modified.
        /// </summary>
        Update
    }
}
