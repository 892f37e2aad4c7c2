using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the docking posiiton of a PIDockWindow
    /// </summary>
    [Guid("CA24C864-B112-4388-A7F2-DB6F29B424B4")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbDockPosition
    {
        /// <summary>
        /// Docked on the left
        /// </summary>
        pbDockLeft,
        /// <summary>
        /// Docked at the top
        /// </summary>
        pbDockTop,
        /// <summary>
        /// Docked on the right
        /// </summary>
        pbDockRight,
        /// <summary>
        /// Docked at the bottom
        /// </summary>
        pbDockBottom,
        /// <summary>
        /// Floating
        /// </summary>
        pbDockFloating
    }
}
