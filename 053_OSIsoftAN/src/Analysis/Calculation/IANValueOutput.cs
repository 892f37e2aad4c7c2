/*
 * Exposes one read-only value as the output of its implementer.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal interface IANValueOutput
    {
        AFValue OutputValue { get; }
    }
}
