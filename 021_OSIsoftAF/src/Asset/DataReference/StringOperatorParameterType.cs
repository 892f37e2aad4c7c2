using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// The type a String Builder operator expects for each of its parameters; Optional is combined with a
    /// type (Integer | Optional) or stands alone for a parameter that may be left out.
    /// </summary>
    [Flags]
    internal enum StringOperatorParameterType
    {
        String = 0,
        Integer = 1,
        Float = 2,
        DateTime = 4,
        Array = 8,
        Optional = 0x100,
    }
}
