using System;

namespace OSIsoft.AF.Asset;

/// <summary>
/// Flags; All = 0xFFFF covers every context bit.
/// </summary>
[Flags]
public enum AFDataReferenceContext
{
    None = 0x0000,
    Time = 0x0001,
    TimeRange = 0x0002,
    Case = 0x0004,
    Analysis = 0x0008,
    Model = 0x0010,
    /// <summary>
    /// The data reference gives values in the context of its element (asset).
    /// </summary>
    Asset = 0x0020,
    /// <summary>
    /// The data reference gives values in the context of another attribute.
    /// </summary>
    Attribute = 0x0040,
    All = 0xFFFF,
}
