/*
 * Exposes an output's AFValue; ANStateData.SingleValueOutput implements it.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal interface IANValueOutput
    {
        AFValue OutputValue { get; }
    }
}
