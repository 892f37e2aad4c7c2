namespace PBSymLib {
    /// <summary>
    /// Specifies the marker style of a plotted data point.
    /// </summary>
    public enum pbTrendMARKERSTYLE
    {
        /// <summary>
        /// Closed (solid) circle
        /// </summary>
        pbCCircle,
        /// <summary>
        /// Open circle
        /// </summary>
        pbOCircle,
        /// <summary>
        /// Closed (solid) diamond
        /// </summary>
        pbCDiamond,
        /// <summary>
        /// Open diamond
        /// </summary>
        pbODiamond,
        /// <summary>
        /// Closed (solid) square
        /// </summary>
        pbCSquare,
        /// <summary>
        /// Open square
        /// </summary>
        pbOSquare,
        /// <summary>
        /// Closed (solid) triangle
        /// </summary>
        pbCTriangle,
        /// <summary>
        /// Open triangle
        /// </summary>
        pbOTriangle,
        /// <summary>
        /// Cross '+'
        /// </summary>
        pbCross,
        /// <summary>
        /// No marker is plotted when data is represented
        /// </summary>
        pbNoMarker = -1,
        /// <summary>
        /// 'x' marker
        /// </summary>
        pbXMarker = 10,
        /// <summary>
        /// '*' marker
        /// </summary>
        pbStar = 11,
        /// <summary>
        /// Closed isosceles triangle
        /// </summary>
        pbCITriangle = 12,
        /// <summary>
        /// Open isosceles triangle
        /// </summary>
        pbOITriangle = 13
    }
}
