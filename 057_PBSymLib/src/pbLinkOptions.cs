using System.Runtime.InteropServices;

namespace PBSymLib {
    /// <summary>
    /// Specifies hyperlinking options for Tool Viewer's internal hyperlink handler
    /// </summary>
    [Guid("1FEA7DB4-6B68-4B85-8688-20EA6942F5AA")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbLinkOptions
    {
        /// <summary>
        /// Bit values that can be OR'ed together: 1 | 8 = 9 opens a new window and ignores the
        /// default shell command.
        /// </summary>
        pbLinkOpenNewWindow = 1,
        pbLinkUseRelativePathFirst = 2,
        pbLinkIgnoreDefaultShellCommand = 8,
    }
}
