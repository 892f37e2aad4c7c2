/*
 * Five analysis calculation kinds; AFEnumConverter is their type converter.
 */
using System.ComponentModel;

namespace OSIsoft.AF.Analysis;

[TypeConverter(typeof(AFEnumConverter))]
public enum AFAnalysisCalculationType
{
    Normal,
    OnDemand,
    ManualRecalculation,
    AutomaticRecalculation,
}
