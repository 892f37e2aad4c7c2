namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Search items in search methods
    /// </summary>
    public enum ANSearchItemType
    {
        /// <summary>
        /// Analysis item
        /// </summary>
        Analysis = 0,

        /// <summary>
        /// Notification item
        /// </summary>
        Notification = 1,
    }
}
