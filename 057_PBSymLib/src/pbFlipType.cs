namespace PBSymLib {
    /// <summary>
    /// Specifies the flip attributes of a symbol
    /// </summary>
    public enum pbFlipType
    {
        /// <summary>
        /// Flip horizontally
        /// </summary>
        pbFlipHorizontal,
        /// <summary>
        /// Flip vertically
        /// </summary>
        pbFlipVertical,
        /// <summary>
        /// No flip
        /// </summary>
        pbFlipNone,
        /// <summary>
        /// Flip vertically and horizontally
        /// </summary>
        pbFlipBoth
    }
}
