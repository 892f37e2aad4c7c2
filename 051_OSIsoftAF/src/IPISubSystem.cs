using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace OSIsoft.AF
{
    /// <summary>
    /// Defines a COM component interface that must be implemented by a COM component to integrate into the PI System.
    /// </summary>
    [Browsable(false)]
    [Obsolete("This interface is for 1.x compatibility and is no longer needed.")]
    [Guid("B12BF374-5B01-44A5-9F92-93E2999B6DF3")]
    public interface IPISubSystem
    {
        /// <summary>
        /// The name of the sub-system.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The unique ID GUID of the sub-system.
        /// </summary>
        string UniqueID { get; }

        /// <summary>
        /// The version of the sub-system.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The supported server version of the sub-system.
        /// </summary>
        string ServerVersion { get; }
    }
}
