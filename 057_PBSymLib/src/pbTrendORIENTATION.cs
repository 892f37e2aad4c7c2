using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the orientation of a plot
    /// </summary>
    [Guid("8A9F6E50-9C4E-4889-B897-1A0859BF461F")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbTrendORIENTATION
    {
        /// <summary>
        /// End time is on the right of the screen
        /// </summary>
        pbTrendEndTimeRight = 2,
        /// <summary>
        /// End time is on the top of the screen
        /// </summary>
        pbTrendEndTimeTop = 0,
        /// <summary>
        /// End time is on the bottom of the screen
        /// </summary>
        pbTrendEndTimeBottom = 1,
    }
}
