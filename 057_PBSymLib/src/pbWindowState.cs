using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies window state of PIDisplayFrame and PIDockWindow objects
    /// </summary>
    [Guid("44C5D7A3-8696-45DB-A180-5077643512A7")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbWindowState
    {
        /// <summary>
        /// Normal
        /// </summary>
        pbWindowStateNormal,
        /// <summary>
        /// Minimized
        /// </summary>
        pbWindowStateMinimized,
        /// <summary>
        /// Maximized
        /// </summary>
        pbWindowStateMaximized
    }
}
