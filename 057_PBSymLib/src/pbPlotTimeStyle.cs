namespace PBSymLib {
    /// <summary>
    /// Controls how much date text a plot shows for its start and end times. Each style only
    /// differs from the one before it when both times fall on the same day.
    /// </summary>
    public enum pbPlotTimeStyle
    {
        /// <summary>
        /// Shows the full date and time when available
        /// </summary>
        pbPTSFull,
        /// <summary>
        /// If both the start and end time(s) are on the same day, show the date only once. Otherwise, identical to ptsFull.
        /// </summary>
        pbPTSPartial,
        /// <summary>
        /// When the start and end time(s) occur on the same day, the text is hidden since a PITime value with relative time provides the same info.
        /// Otherwise identical to ptsp_Partial.
        /// </summary>
        pbPTSRelative
    }
}
