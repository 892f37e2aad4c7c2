using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Severity levels; declared order gives None 0, Warning 1, Error 2.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFErrorStatus
{
    None,
    Warning,
    Error,
    // Names callers written against other SDK versions use.
    Success = None,
}
