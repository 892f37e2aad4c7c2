using System;

namespace OSIsoft.AF.Asset;

/// <summary>
/// Flags for the methods a data reference supports; the values are spread out rather than
/// consecutive.
/// </summary>
[Flags]
public enum AFDataReferenceMethod
{
    None = 0x0000,
    GetValue = 0x0001,
    SetValue = 0x0002,
    GetValues = 0x0004,
    ZeroAndSpan = 0x0200,
    CreateConfig = 0x0400,
    MultipleAttributes = 0x2000,
}
