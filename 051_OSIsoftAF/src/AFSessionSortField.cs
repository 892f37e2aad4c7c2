using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Byte-sized sort keys; values follow declared order starting at StartTime = 0.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSessionSortField : byte
{
    StartTime,
    EndTime,
    ClientHost,
    ClientPort,
    UserName,
    AuthenticationType,
    /// <summary>Sessions are sorted by their identifier.</summary>
    Id,
    // Names callers written against other SDK versions use.
    Authentication = AuthenticationType,
    PortNumber = ClientPort,
}
