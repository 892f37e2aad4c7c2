using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies alignment of the current value from a trend plot
    /// </summary>
    [Guid("8A9F6E50-9C5F-4889-B897-1A0859BF461F")]
    public enum pbValueAlignment
    {
        /// <summary>
        /// Aligned center from predicted point
        /// </summary>
        pbCenter,
        /// <summary>
        /// Aligned left from the predicted point
        /// </summary>
        pbLeft,
        /// <summary>
        /// Aligned right from the predicted point
        /// </summary>
        pbRight
    }
}
