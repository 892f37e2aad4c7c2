/*
 * Lookup position modes; None is 0, so an unset mode is None.
 */
using System.ComponentModel;

namespace OSIsoft.AF.Asset;

[TypeConverter(typeof(AFEnumConverter))]
public enum AFQueryMode
{
    None,
    AtOrBefore,
    AtOrAfter,
    Before,
    After,
}
