using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Specifies the order in which columns are sorted.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSortOrder : byte
{
    /// <summary>
    /// Column is listed in ascending order.
    /// </summary>
    Ascending,

    /// <summary>
    /// Column is listed in descending order.
    /// </summary>
    Descending,
    // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
    None = 2,
}
