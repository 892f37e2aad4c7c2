using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Specifies connection preference when there is a high
/// availability server. For more information, see High Availability . 
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFConnectionPreference
{
    /// <summary>
    /// First tries to connect to the primary, but connects to
    /// the secondary if the primary is not available. When you are connected
    /// and then a failover occurs, for antotation collections, a call
    /// to UpdateData, UpdateConfiguration, or AddAnnotations fails.
    /// </summary>
    PreferPrimary,

    /// <summary>
    /// Limits connections to the primary server only.
    /// </summary>
    RequirePrimary,

    /// <summary>
    /// Does not check whether the connection is to the primary, or
    /// the secondary. Connects to whichever server is available.
    /// </summary>
    Any
}
