/*
 * Duration units; the TypeConverter attribute sends their conversion through AFUIEnumConverter.
 */
using System.ComponentModel;

namespace OSIsoft.AF.UI;

[TypeConverter(typeof(AFUIEnumConverter))]
internal enum DurationUnit
{
	Time,
	Days,
	Hours,
	Minutes,
	Seconds
}
