namespace PBSymLib {
    /// <summary>
    /// Specifies the line width for trend plots
    /// </summary>
    public enum pbTrendLINEWIDTH
    {
        /// <summary>
        /// Extra thin line
        /// </summary>
        pbXThin = 1,
        /// <summary>
        /// Thin line
        /// </summary>
        pbThin = 2,
        /// <summary>
        /// Medium width line
        /// </summary>
        pbMedium = 4,
        /// <summary>
        /// Wide line
        /// </summary>
        pbWide = 6,
        /// <summary>
        /// Extra wide line
        /// </summary>
        pbXWide = 8,
        /// <summary>
        /// Extra extra wide line
        /// </summary>
        pbXXWide = 10,
        /// <summary>
        /// No width (don't use this)
        /// </summary>
        pbNoWide = -1
    }
}
