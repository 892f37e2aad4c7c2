using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the type of embedded window
    /// </summary>
    [Guid("C1AD78C6-287C-41B7-8B5F-E1E4D1B51A38")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbDockWindowType
    {
        /// <summary>
        /// Single view
        /// </summary>
        pbTypeSingleViewWindow,
        /// <summary>
        /// Tab view
        /// </summary>
        pbTypeTabWindow
    }
}
