using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Specifies whether the listed format type was explicitly assigned or not.
    /// </summary>
    [Flags]
    public enum FormatDefaultState
    {
        /// <summary>
        /// Indicates all format types were explicitly assigned (default is false).
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates the indicated format type was explicitly assigned (default
        /// is false).
        /// </summary>
        Explicit = 1,

        /// <summary>
        /// Indicates the indicated format type was inherited (default is
        /// true).
        /// </summary>
        Inherited = 2
    }
}
