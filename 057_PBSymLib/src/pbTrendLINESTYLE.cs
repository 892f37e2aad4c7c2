using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the type of lines and styles from a trend plot
    /// </summary>
    public enum pbTrendLINESTYLE
    {
        /// <summary>
        /// Solid line
        /// </summary>
        pbLSolid,
        /// <summary>
        /// Dashed line
        /// </summary>
        pbLDash,
        /// <summary>
        /// Dotted line
        /// </summary>
        pbLDot,
        /// <summary>
        /// Alternating Dash-Dot line
        /// </summary>
        pbLDashDot,
        /// <summary>
        /// Alternating Dash'Dot'Dot
        /// </summary>
        pbLDashDotDot,
        /// <summary>
        /// No line to plot
        /// </summary>
        pbLNone,
        /// <summary>
        /// Same as pbLNone
        /// </summary>
        [TypeLibVar(TypeLibVarFlags.FHidden)]
        pbLNull = -1,
    }
}
