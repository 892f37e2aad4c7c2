/*
 * Looks up a data item for an attribute and time context, reporting success.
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
