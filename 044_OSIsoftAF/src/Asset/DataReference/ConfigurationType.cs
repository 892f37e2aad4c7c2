using System;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    [Flags]
    internal enum ConfigurationType : byte
    {
        /// <summary>
        /// Zero, so HasFlag(Unknown) is always true; test for Unknown with equality.
        /// </summary>
        Unknown                     = 0,      // Configuration is not yet set; mostly applies with the Attribute is Unresolved
        Simple                      = 1 << 0, // 1
        Archive                     = 1 << 1, // 2
        Relative                    = 1 << 2, // 4
        TimeRangeOnly               = 1 << 3, // 8
        TimeRangeWithRelativeTime   = 1 << 4, //16
        /// <summary>
        /// 32; the byte base leaves room for two more flag bits.
        /// </summary>
        TimeRangeOverrideWithRelativeTime = 1 << 5,
        // Tag-matching and exception configurations of the PI Point Array; nothing here sets them.
        Exception                   = 1 << 6,
        Matching                    = 1 << 7,
        Deprecated                  = Exception | Matching
    }
}
