/*
 * Try-pattern lookup of an attribute's data item for a given time context.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal interface IANDataItemProvider
    {
        bool TryGetDataItem(AFAttribute attribute, ANTimeContext timeContext, out AFData data);
    }
}
