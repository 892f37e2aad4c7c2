using System.ComponentModel;

namespace OSIsoft.AF.Asset;

/// <summary>
/// None is 0; the other members choose how time ranges are matched.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSearchMode
{
    None,
    StartInclusive,
    EndInclusive,
    Inclusive,
    Overlapped,
    InProgress,
}
