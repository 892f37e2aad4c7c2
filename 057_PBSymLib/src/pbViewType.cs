using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies type of the tabbed view
    /// </summary>
    /// <remarks>
    /// To specify thehyperlink option for a tab view
    /// use the PITabWindow object's HyperLinkText property.
    /// </remarks>
    [Guid("E3C991F5-27D1-4C28-8D99-0037B662D1F4")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbViewType
    {
        /// <summary>
        /// Regular AXC
        /// </summary>
        pbControlViewType,
    }
}
