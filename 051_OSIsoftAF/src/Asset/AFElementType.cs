/*
 * Element kinds as bit flags that can be combined; None is zero.
 */
using System;
using System.ComponentModel;

namespace OSIsoft.AF.Asset;

[Flags]
[TypeConverter(typeof(AFEnumConverter))]
public enum AFElementType
{
    None = 0x00,
    Other = 0x01,
    Node = 0x02,
    Measurement = 0x04,
    Flow = 0x08,
    Transfer = 0x10,
    Boundary = 0x20,
    PIPoint = 0x40,
    Model = 0x80,
    Event = 0x100,
    Attribute = 0x200,
    /// <summary>
    /// -1 sets every bit, so Any includes each flag above.
    /// </summary>
    Any = -1,
}
