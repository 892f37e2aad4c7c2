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
    All = 0xFFFF,
}
