/*
 * Five case actions numbered 0 to 4; AFEnumConverter is their type converter.
 */
using System.ComponentModel;

namespace OSIsoft.AF.Analysis;

[TypeConverter(typeof(AFEnumConverter))]
public enum AFCaseAction
{
    CollectElements,
    CollectTransfers,
    CollectInputs,
    Run,
    Publish,
}
