using System;
using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Sorted events on a specified field, available in SortFields.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSortField : byte
{
    /// <summary>
    /// The sort field is the unique ID of the object.
    /// </summary>
    ID,

    /// <summary>
    /// The sort field is the name of the object.
    /// </summary>
    Name,

    /// <summary>
    /// The sort field is the type of the object.
    /// </summary>
    Type,

    /// <summary>
    /// The sort field is the starting time of the event.
    /// </summary>
    StartTime,

    /// <summary>
    /// The sort field is the ending time of the event.
    /// </summary>
    EndTime,

    /// <summary>Sort by path.</summary>
    Path,
}
