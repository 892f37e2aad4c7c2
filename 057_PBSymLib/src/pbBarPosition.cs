using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the position of a PI SymbolBar
    /// </summary>
    [Guid("C767AFE0-0C99-11D4-80F6-00C04F556C75")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbBarPosition
    {
        /// <summary>
        /// At the bottom of a display or window
        /// </summary>
        pbBarBottom = 3,
        /// <summary>
        /// Floating outside of a display or window
        /// </summary>
        pbBarFloating = 4,
        /// <summary>
        /// At the left of a display or window
        /// </summary>
        pbBarLeft = 0,
        /// <summary>
        /// Popup
        /// </summary>
        pbBarPopup = 5,
        /// <summary>
        /// At the right of a display or window
        /// </summary>
        pbBarRight = 2,
        /// <summary>
        /// At the top of a display or window
        /// </summary>
        pbBarTop = 1
    }
}
