using System.ComponentModel;

namespace OSIsoft.AF.Asset;

/// <summary>
/// Byte-sized; Strong is 0, the default value.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFReferenceStrength : byte
{
    Strong,
    Weak,
    Composition,
    /// <summary>
    /// A strength between strong and weak that the UI offers; the library gives it no meaning of
    /// its own.
    /// </summary>
    Medium,
}
