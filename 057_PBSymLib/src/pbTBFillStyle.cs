namespace PBSymLib {
    /// <summary>
    /// Specifies the fill style of a Tool Bitmap Symbol
    /// </summary>
    public enum pbTBFillStyle
    {
        /// <summary>
        /// No fill style (use the fill style as it was saved)
        /// </summary>
        pbTBOriginal = 1,
        /// <summary>
        /// EMF Winding
        /// </summary>
        pbTBShaded,
        /// <summary>
        /// EMF Alternate
        /// </summary>
        pbTBSolid,
        /// <summary>
        /// Same color as background
        /// </summary>
        pbTBHollow,
    }
}
