/*
 * Control kinds, visible to COM under a fixed GUID yet hidden in type-library browsers.
 */
using System.Runtime.InteropServices;

namespace PBSymLib {
    [Guid("064EF240-0C9D-11D4-80F6-00C04F556C75")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbControlType
    {
        /// <summary>
        /// -1 marks an unknown control; the other values leave gaps.
        /// </summary>
        pbControlUnknown = -1,
        pbControlButton = 1,
        pbControlComboBox = 1002,
        pbControlPopup = 10,
        pbControlScroll = 1001,
        pbControlSplitDropdown = 6,
        pbControlActiveX = 7,
    }
}
