/*
 * Priorities run from High (0) to Low (4), then None (5), so a default priority is High.
 */
using System.ComponentModel;

namespace OSIsoft.AF.Analysis;

[TypeConverter(typeof(AFEnumConverter))]
public enum AFPriority : byte
{
    High,
    AboveNormal,
    Normal,
    BelowNormal,
    Low,

    /// <summary>No priority set.</summary>
    None,
}
