using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies Scrollbar behavior
    /// </summary>
    [Guid("9EC0B904-0DD2-11D3-9F2A-0008C7BC74A0")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbScrollBarStatus
    {
        /// <summary>
        /// Turn pbOff the scroll bar
        /// </summary>
        pbOff = 0,
        /// <summary>
        /// Always show the scroll bar
        /// </summary>
        pbOn = 1,
        /// <summary>
        /// Automatically show the scroll bar if the data exceeds the visible limits
        /// </summary>
        pbAuto = 2,
    }
}
