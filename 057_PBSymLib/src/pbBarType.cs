using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the type of a PI SymbolBar
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("1D4CD580-0C9B-11D4-80F6-00C04F556C75")]
    public enum pbBarType
    {
        /// <summary>
        /// Normal (active)
        /// </summary>
        pbBarTypeNormal,
        /// <summary>
        /// Popup
        /// </summary>
        pbBarTypePopup = 2
    }
}
