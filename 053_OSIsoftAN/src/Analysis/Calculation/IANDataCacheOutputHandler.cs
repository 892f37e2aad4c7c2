/*
 * Defines a single sink that accepts one value with its update option.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal interface IANDataCacheOutputHandler
    {
        void WriteToCache(AFValue value, AFUpdateOption updateOption);
    }
}
