using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies the context type of a tag
    /// </summary>
    [Guid("EFC6D431-02B8-4946-B2BD-95FEF0D99D40")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbContextType
    {
        /// <summary>
        /// No context type
        /// </summary>
        pbContextData,
        /// <summary>
        /// Time context
        /// </summary>
        pbContextTime,
        /// <summary>
        /// UOM context
        /// </summary>
        pbContextUOM
    }
}
